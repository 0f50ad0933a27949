/*
 * Fills every ILevelInfo child of this object with the current chapter's level data. Awake gathers
 * the children and rejects duplicate level numbers. Start then looks up each child's level by
 * Index and sets its state and crystal count.
 */
using Assets.Scripts.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelBtnsInitializer : MonoBehaviour
{
    #region Поля

    private SoundScript soundScript;
    private int startLevelNumber;
    IEnumerable<ILevelInfo> levelInfos;

    #endregion

    #region События

    void Awake()
    {
        this.levelInfos = this.gameObject.GetChildInterfaces<ILevelInfo>();
        
        int count = this.levelInfos.Count();

        // A repeated number gives fewer groups than items. For example, numbers 0, 1, 1 give 3
        // items but 2 groups, so Awake throws.
        if (this.levelInfos.GroupBy(l=>l.LevelNumber).Count() != count)
            throw new Exception("Дублируется номер уровня!");
    }

    void Start()
    {
        var levels = LevelsManager.Instance.GetLevels(SceneSharingInfo.CurrentChapter);
       
        foreach (var levelInfo in levelInfos)
        {
            var level = levels.FirstOrDefault(l => l.Index == levelInfo.LevelNumber);
            if (level != null)
            {
                // A locked level shows as Locked even if it is also complete.
                levelInfo.State = LevelsManager.Instance.IsLevelLocked(level) ? LevelState.Locked :
                    (LevelsManager.Instance.IsLevelComplited(level) ? LevelState.Passed : LevelState.Avaible);
                levelInfo.LevelCrystalCount = level.Quantity;
            }

        }
    }


    #endregion
}
