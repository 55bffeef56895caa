using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Runs the stages of the chosen map (BelviriaGameData.curMapData) on the GamePlay object. A stage
/// keeps up to maxMonster enemies of its list alive until maxSpawn have come, opens the portal
/// after openPortal kills and plays its story, if any; BelviriaGamePlay calls NextStage when Elena
/// fades through the portal. The map's last stage brings its boss instead, whose death ends the map.
/// </summary>
public class BelviriaGameMgr : MonoBehaviour {

	// BelviriaGamePlay's camera bounds and BelviriaUnit's unitBound, which are private there.
	private const float MAP_BOUND_LEFT = 0.09566627f;
	private const float MAP_BOUND_RIGHT = 29.5f;
	private const float UNIT_BOUND_LEFT = -13.9f;
	private const float UNIT_BOUND_RIGHT = 43.7f;
	private const float UNIT_BOUND_TOP = -1f;
	private const float UNIT_BOUND_BOTTOM = -9f;

	// Enemies come in at this distance from the middle of the view, on the side away from Elena.
	private const float SPAWN_MIN_DIST = 8f;
	private const float SPAWN_MAX_DIST = 13f;
	private const float SPAWN_DELAY = 1f;

	// Where the camera slides to show the boss (BelviriaGamePlay.NextMap).
	private const float BOSS_X = 34f;
	private const float BOSS_Y = -5f;

	public static BelviriaGameMgr instance;

	public BelviriaMapData curMapData;
	public int goldRatio;
	public bool lastStage;
	public bool bossDied;

	private SpawnPool gamePool;
	private BelviriaGameStage curStage;
	private int stageIndex;
	private int spawnCount;
	private int diedCount;
	private bool portalOpened;
	private float spawnElapsed;
	private string pendingStory;
	private BelviriaEnemy boss;
	private GameObject fog;
	private List<BelviriaEnemy> enemies = new List<BelviriaEnemy>();

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// Starts the map at its first stage: gold ratio, music, fog, and the portal hidden until the
	/// stage's kills are done.
	/// </summary>
	public void GenerateMapData() {
		curMapData = BelviriaGameData.curMapData;
		gamePool = PoolManager.Pools["Game"];
		goldRatio = curMapData.goldRatio;
		lastStage = false;
		bossDied = false;
		boss = null;
		enemies.Clear();
		BelviriaGamePlay.HidePortal();
		CreateFog();
		if(!string.IsNullOrEmpty(curMapData.bgm)) {
			BelviriaResource.instance.PlayBGM(curMapData.bgm);
		}
		StartStage(0);
	}

	/// <summary>
	/// Called while the screen is dark between two stages: clears the old stage and starts the next.
	/// </summary>
	public void NextStage() {
		DespawnAllEnemy(false);
		BelviriaGamePlay.HidePortal();
		if(stageIndex + 1 < curMapData.mapStage.Count) {
			StartStage(stageIndex + 1);
		}
	}

	/// <summary>
	/// Called when a unit of the enemy clan is done: the boss at its death, the others once they
	/// have faded out. A boss death ends the map; other deaths count towards the portal.
	/// </summary>
	public void EnemyDied(BelviriaUnit unit) {
		if(unit.unitMode == BelviriaUnit.BOSS) {
			if(BelviriaGameData.showLogs) {
				Debug.Log("Game Mgr : boss " + unit.name + " died");
			}
			bossDied = true;
			return;
		}
		BelviriaEnemy enemy = unit as BelviriaEnemy;
		if(enemy == null || !enemies.Remove(enemy)) {
			return;
		}
		diedCount++;
		OpenPortalIfDone();
	}

	/// <summary>
	/// Brings one enemy of the current stage's list, picked by its chance, on the side of the view
	/// away from Elena. Also used by the last boss to summon its monsters.
	/// </summary>
	public void SpawnRandEnemy() {
		if(curStage == null || curStage.stageEnemy.Count == 0 || bossDied) {
			return;
		}
		spawnCount++;
		BelviriaGameSpawner spawner = PickSpawner();
		BelviriaEnemy prefab = BelviriaGameResource.instance.GetEnemy(spawner.enemyID);
		BelviriaEnemy enemy = gamePool.Spawn(prefab.transform).GetComponent<BelviriaEnemy>();
		Vector2 pos = GetSpawnPosition();
		enemy.Spawn(pos.x, pos.y);
		enemies.Add(enemy);
		BelviriaGamePlay.AddIndicator(enemy, BelviriaMiniMap.ENEMY);
	}

	/// <summary>
	/// Takes the enemies off the stage, with no kill counted and no drop; all takes the boss too.
	/// </summary>
	public void DespawnAllEnemy(bool all) {
		for(int i = enemies.Count - 1; i >= 0; i--) {
			RemoveEnemy(enemies[i]);
		}
		enemies.Clear();
		if(all && boss != null) {
			RemoveEnemy(boss);
			boss = null;
		}
	}

	public void DestroyFog() {
		if(fog != null) {
			Object.Destroy(fog);
		}
		fog = null;
	}

	/// <summary>
	/// Ends the stage: no more spawns or stories, and the portal with its indicator hidden.
	/// </summary>
	public void DestroyMap() {
		curStage = null;
		pendingStory = null;
		portalOpened = false;
		if(BelviriaGamePlay.instance != null) {
			BelviriaGamePlay.HidePortal();
			BelviriaGamePlay.instance.HidePortalIndicator();
		}
	}

	/// <summary>
	/// Clears everything the manager made for the map, as the game play is left.
	/// </summary>
	public void Destroy() {
		DespawnAllEnemy(true);
		DestroyFog();
		DestroyMap();
		lastStage = false;
		bossDied = false;
	}

	void Update() {
		if(curStage == null || BelviriaGamePlay.instance == null) {
			return;
		}
		if(fog != null && fog.activeSelf != BelviriaUserData.core.showGameFog) {
			fog.SetActive(BelviriaUserData.core.showGameFog);
		}
		if(BelviriaGamePlay.gamePaused || BelviriaGamePlay.unitPaused) {
			return;
		}
		// The story waits for the stage to be on screen: the fade-in's end unpauses the game, which
		// would let a story loaded during the dark part play over a running stage.
		if(pendingStory != null) {
			string story = pendingStory;
			pendingStory = null;
			BelviriaGamePlay.LoadStory(story);
			return;
		}
		PruneEnemies();
		if(lastStage || bossDied || BelviriaGamePlay.instance.elena.isDied || BelviriaGamePlay.instance.gameStory.IsActive()) {
			return;
		}
		if(spawnElapsed < SPAWN_DELAY) {
			spawnElapsed += Time.deltaTime;
		}
		if(spawnElapsed >= SPAWN_DELAY && spawnCount < curStage.maxSpawn && enemies.Count < curStage.maxMonster) {
			spawnElapsed = 0f;
			SpawnRandEnemy();
		}
	}

	/// <summary>
	/// The last stage brings the map's boss in place of the stage's list: LastBoss for the final
	/// battle (no intro pause, as ShowBossBar expects there), LastStage with its intro otherwise.
	/// </summary>
	private void StartStage(int index) {
		stageIndex = index;
		curStage = curMapData.mapStage[index];
		spawnCount = 0;
		diedCount = 0;
		portalOpened = false;
		spawnElapsed = SPAWN_DELAY;
		pendingStory = string.IsNullOrEmpty(curStage.storyID) ? null : curStage.storyID;
		if(BelviriaGameData.showLogs) {
			Debug.Log("Game Mgr : " + curMapData.id + " stage " + (index + 1) + "/" + curMapData.mapStage.Count);
		}
		if(index == curMapData.mapStage.Count - 1) {
			lastStage = true;
			if(BelviriaGameData.isLastBoosBattle) {
				BelviriaGamePlay.LastBoss();
			} else {
				BelviriaGamePlay.LastStage();
			}
			SpawnBoss();
		} else {
			OpenPortalIfDone();
		}
	}

	private void SpawnBoss() {
		BelviriaEnemy prefab = BelviriaGameResource.instance.GetEnemy(curMapData.boss);
		boss = gamePool.Spawn(prefab.transform).GetComponent<BelviriaEnemy>();
		boss.Spawn(BOSS_X, BOSS_Y);
		BelviriaGamePlay.AddIndicator(boss, BelviriaMiniMap.BOSS);
		BelviriaGamePlay.instance.ShowBossBar(boss);
	}

	private void OpenPortalIfDone() {
		if(lastStage || portalOpened || curStage == null) {
			return;
		}
		if(diedCount < Mathf.Min(curStage.openPortal, curStage.maxSpawn)) {
			return;
		}
		portalOpened = true;
		BelviriaGamePlay.ShowPortal();
		BelviriaGamePlay.instance.ShowPortalIndicator();
	}

	/// <summary>
	/// Chances are running totals (50, 80, 100): a roll below the last total picks the first
	/// spawner whose total is above it.
	/// </summary>
	private BelviriaGameSpawner PickSpawner() {
		List<BelviriaGameSpawner> list = curStage.stageEnemy;
		int roll = Random.Range(0, list[list.Count - 1].chance);
		for(int i = 0, iLen = list.Count; i < iLen; i++) {
			if(list[i].chance > roll) {
				return list[i];
			}
		}
		return list[list.Count - 1];
	}

	private Vector2 GetSpawnPosition() {
		float elenaX = BelviriaGamePlay.instance.elena.transform.position.x;
		float viewX = Mathf.Clamp(elenaX, MAP_BOUND_LEFT, MAP_BOUND_RIGHT);
		float side = (elenaX <= viewX) ? 1f : -1f;
		float x = viewX + side * Random.Range(SPAWN_MIN_DIST, SPAWN_MAX_DIST);
		x = Mathf.Clamp(x, UNIT_BOUND_LEFT + 1f, UNIT_BOUND_RIGHT - 1f);
		float y = Random.Range(UNIT_BOUND_BOTTOM + 0.5f, UNIT_BOUND_TOP - 0.5f);
		return new Vector2(x, y);
	}

	private void RemoveEnemy(BelviriaEnemy enemy) {
		if(enemy == null || gamePool == null) {
			return;
		}
		if(enemy.abnormalStatus != null) {
			enemy.abnormalStatus.Finish();
		}
		if(gamePool.IsSpawned(enemy.transform)) {
			enemy.RemoveFromStage();
		}
	}

	// Drops enemies taken off the stage by others (no kill counted), so the stage never stalls.
	private void PruneEnemies() {
		for(int i = enemies.Count - 1; i >= 0; i--) {
			if(enemies[i] == null || !enemies[i].gameObject.activeSelf) {
				enemies.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Fog maps get a fog layer over the game camera's view, shown while the fog option is on.
	/// </summary>
	private void CreateFog() {
		DestroyFog();
		if(curMapData.fog != "true") {
			return;
		}
		fog = new GameObject("Fog");
		fog.layer = 8;
		fog.transform.parent = BelviriaGamePlay.instance.gameCamera.transform;
		fog.transform.localPosition = new Vector3(0f, 0f, 4f);
		tk2dSprite fogSprite = fog.AddComponent<tk2dSprite>();
		fogSprite.color = new Color(1f, 1f, 1f, 0.35f);
		fog.SetActive(BelviriaUserData.core.showGameFog);
	}
}
