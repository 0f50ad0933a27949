/*
 * Shows the player's point total in the CrystalCount child label, read once at Start.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class MainMenuStatusPanel : MonoBehaviour
{
    void Start()
    {
        var crystalCountText = Utils.GetComponentInChildChecked<GUIText>(this, "CrystalCount");
        crystalCountText.text = LevelsManager.Instance.Points.ToString();
    }
}
