/*
 * Builds and drives the in-game achievement list menu. On Awake it stores itself in the static
 * core field and runs Init once, which clones the acvRoot template under rootViewParent for each
 * entry in BelviriaAchievementData.allAcvData and keeps the clones in allList. After 0.2 seconds
 * of accumulated Update time it slides the first five rows in with staggered starts, using the
 * menu controller's shared animation curve. Show refreshes every row through UpdateValue and
 * resets the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaInGameAchievement : BelviriaMenu
{
    public UIGrid rootViewParent;
    public BelviriaInGameAchievementList acvRoot;
    public UIScrollView acvPanel;

    /// <summary>
    /// Rows in the same order as allAcvData; only Init adds to this list.
    /// </summary>
    protected List<BelviriaInGameAchievementList> allList = new List<BelviriaInGameAchievementList>();
    /// <summary>
    /// Guards Init so the rows are created once even if Init is called again.
    /// </summary>
    protected bool initialized = false;

    public static BelviriaInGameAchievement core;

    private AnimationCurve curve;
    private float prepareElapsed = 0;
    private float prepareDelay = 0.2f;
    private Vector3 oneScale = Vector3.one;

    public override void Awake()
    {
        base.Awake();
        core = this;
        Init();
    }

    protected override void Update()
    {
        base.Update();

        // prepareElapsed is never reset in this class, so Animate fires once, on the first frame
        // the accumulated time reaches 0.2 s.
        if (prepareElapsed < prepareDelay)
        {
            prepareElapsed += Time.deltaTime;
            if (prepareElapsed >= prepareDelay)
            {
                Animate();
            }
        }
    }

    public override void Init()
    {
        if (!initialized)
        {
            // Needs BelviriaMenuController.core to be assigned already, since the curve is read
            // before any row is created.
            curve = BelviriaMenuController.core.inGameItemAnimationCurve;
            initialized = true;
            for (int max = BelviriaAchievementData.allAcvData.Count, i = 0; i < max; i++)
            {
                BelviriaAchievementData data = BelviriaAchievementData.allAcvData[i];
                GameObject tmpAchievement = NGUITools.AddChild(rootViewParent.gameObject, acvRoot.gameObject);
                tmpAchievement.layer = 14;
                tmpAchievement.name = data.id;
                // Rows stack downward 85 units apart, so the fourth entry (i = 3) sits at y =
                // -255.
                tmpAchievement.transform.localPosition = new Vector3(0, -i * 85, 0);
                tmpAchievement.transform.localScale = Vector3.one;
                BelviriaInGameAchievementList tmpList = tmpAchievement.GetComponent<BelviriaInGameAchievementList>();
                tmpList.SetAchievement(data);
                // Back reference from the row to this menu.
                tmpList.acvController = this;
                allList.Add(tmpList);
            }
        }
    }

    public override void UpdateValue()
    {
        base.UpdateValue();
        for (int max = allList.Count, i = 0; i < max; i++)
        {
            allList[i].UpdateValue();
        }
    }

    protected void Animate()
    {
        // Only the first five rows get the slide-in.
        int max = 5;
        for (int i = 0; i < max; i++)
        {
            BelviriaInGameAchievementList item = allList[i];
            Vector3 startPos = item.transform.localPosition;
            Vector3 endPos = startPos;
            endPos.x = 0;
            // Each row moves from its current position to x = 0 over 0.5 s, and row i waits i *
            // 0.1 s, so row 4 starts 0.4 s after row 0.
            item.Animate(0.5f, startPos, endPos, i * 0.1f, curve);
        }
    }

    public override void Show()
    {
        base.Show();
        // Rows are refreshed from user data before the panel is seen; ResetPosition then returns
        // the scroll view to its start.
        UpdateValue();
        acvPanel.ResetPosition();
    }
}
