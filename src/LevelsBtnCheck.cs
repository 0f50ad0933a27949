/*
 * When the main menu loads, clears the return-from-game flag. It then checks that the child
 * IChapter buttons cover each ChapterId exactly once, logging a message on mismatch instead of
 * throwing.
 */
using Assets.Scripts.Common;
using System;
using System.Linq;
using UnityEngine;

public class LevelsBtnCheck : MonoBehaviour
{
    private void Awake()
    {
        SceneSharingInfo.ReturnToMainMenuFromGame = false;
        var interfaces = Utils.GetChildInterfaces<IChapter>(gameObject);
        // Counts enum members, so the check expects exactly one button per chapter, including the
        // Day button.
        var elementsCount = Enum.GetNames(typeof(ChapterId)).Length;
        if (interfaces.Count() != elementsCount)
        {
            Debug.Log("Количество глав уровней у элемента не соответствует количеству глав в перечислении");
        }
        if (interfaces.GroupBy(l => l.GetChapterId()).Count() != elementsCount)
        {
            Debug.Log("Дублируется глава уровня у объекта");
        }
    }
}
