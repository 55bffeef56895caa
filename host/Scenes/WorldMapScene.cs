// The "BelviriaWorldMap" scene: the map (a 1280x853 picture in world pixels, "WorldRoot", the
// object a drag starts on, centred in the container WMContainer) with its sixteen nodes
// map1..map16 placed from the map data's pos attribute, clouds, the frames, and the NGUI layer
// with the profile and difficulty buttons. The camera sees world pixels 0..900 x 0..600.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class WorldMapScene {
		public static void Build() {
			// The camera sits at half of 900 and 600, the centre of the view, with z -10 in front
			// of everything else.
			Camera rootCamera = Camera("MainCamera", null, true);
			rootCamera.transform.position = new Vector3(450f, 300f, -10f);
			BelviriaWorldMap wm = Go("WorldMap").AddComponent<BelviriaWorldMap>();
			wm.rootCamera = rootCamera;
			wm.worldMapDot = Prefab<tk2dSprite>("worldMapDot", s => s.gameObject.AddComponent<BelviriaWorldMapDot>());

			// The container is placed at the view centre. Its collider matches the 1280x853 map
			// picture.
			wm.WMContainer = Go("WMContainer", null, 450f, 300f);
			wm.WMContainer.AddComponent<BoxCollider>().size = new Vector3(1280f, 853f, 1f);
			GameObject world = Add<tk2dSprite>("WorldRoot", wm.WMContainer).gameObject;
			world.AddComponent<BoxCollider>().size = new Vector3(1280f, 853f, 1f);
			GameObject clouds = Go("clouds");
			for(int i = 0; i < 3; i++) {
				// The three clouds sit at x 150, 550 and 950 and y 480, 360 and 240. At z -5 they
				// are nearer the camera than the nodes at z -1.
				GameObject cloud = Go("cloud", clouds, 150f + 400f * i, 480f - 120f * i, -5f);
				cloud.AddComponent<tk2dSprite>();
				cloud.AddComponent<Renderer>().size = new Vector3(200f, 100f, 1f);
				cloud.AddComponent<BelviriaWorldMapCloud>();
			}
			wm.allStages = new System.Collections.Generic.List<BelviriaMap>();
			for(int i = 1; i <= 16; i++) {
				Vector2 pos = BelviriaMapData.GetMapData("map" + i).pos;
				BelviriaMap map = Go("map" + i, wm.WMContainer, false).AddComponent<BelviriaMap>();
				// Map data positions count from the picture's lower-left corner. Subtracting half
				// the picture size makes them offsets from the container's centre: pos (640,
				// 426.5) maps to (0, 0), and pos (100, 800) maps to (-540, 373.5).
				map.transform.localPosition = new Vector3(pos.x - 640f, pos.y - 426.5f, -1f);
				map.gameObject.AddComponent<tk2dSprite>();
				map.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
				// Level is 1-based and matches the "map" number.
				map.Level = i;
				map.mapName = TextMesh("mapName", map.gameObject);
				map.timeInd = TextMesh("timeInd", map.gameObject);
				map.mapInd = Add<tk2dSprite>("mapInd", map.gameObject, false);
				map.newInd = Add<BelviriaNewInd>("newInd", map.gameObject, false);
				map.newInd.transform.localPosition = new Vector3(0f, 40f, -2f);
				map.newInd.gameObject.AddComponent<tk2dTextMesh>().text = "NEW";
				// allStages holds map k at index k-1, so index i-2 is the previous map. For i = 2,
				// map1.NextMap becomes map2. map16 gets no NextMap.
				if(i > 1) wm.allStages[i - 2].NextMap = map;
				wm.allStages.Add(map);
			}

			// At z -8, both frames lie in front of the clouds. The top frame is at y 580 and the
			// bottom one at y 20, near the edges of the 600-high view.
			wm.frameTop = Add<tk2dSprite>("frameTop", null);
			wm.frameTop.transform.position = new Vector3(450f, 580f, -8f);
			wm.frameBottom = Add<tk2dSprite>("frameBottom", null);
			wm.frameBottom.transform.position = new Vector3(450f, 20f, -8f);

			GameObject ui = Panel("UIRoot", null).gameObject;
			wm.uiCamera = Camera("UICamera", ui);
			// The button sends OnProfile to the WorldMap object and sits toward the lower left of
			// the UI.
			wm.profileButton = Button("profileButton", ui, wm.gameObject, "OnProfile").GetComponent<UISprite>();
			wm.profileButton.transform.localPosition = new Vector3(-380f, -250f, 0f);
			wm.chapterLabel = Label("chapterLabel", ui);
			wm.mapNameLabel = Label("mapNameLabel", ui);
			wm.mapNameLabel.transform.localPosition = new Vector3(0f, -260f, 0f);

			WorldmapSubtitle sub = Go("WorldmapSubtitle", ui, 0f, 270f).AddComponent<WorldmapSubtitle>();
			wm.worldmapSubtitle = sub;
			sub.subtitleLabel = Label("subtitleLabel", sub.gameObject, "Map Selection");
			sub.subtitleMapLabel = Label("subtitleMapLabel", sub.gameObject, "World Map");
			sub.subtitleMapLabel.transform.localPosition = new Vector3(-300f, 0f, 0f);
			sub.diffCont = Go("diffCont", sub.gameObject, 350f, 0f);
			GameObject diffButton = Button("difficultyButton", sub.diffCont, wm.gameObject, "OnChangeDifficulty");
			// The order of these names sets each difficulty's index: 0 is Normal, 1 is Hard and 2
			// is Nightmare.
			string[] names = { "Normal", "Hard", "Nightmare" };
			wm.difficulties = new BelviriaMapDifficulty[3];
			for(int i = 0; i < 3; i++) {
				// All three difficulty objects are children of the one button that sends
				// OnChangeDifficulty.
				wm.difficulties[i] = Add<BelviriaMapDifficulty>("difficulty" + names[i], diffButton, false);
				wm.difficulties[i].index = i;
				wm.difficulties[i].gameObject.AddComponent<UILabel>().text = names[i];
			}
		}
	}
}
