/*
 * Two seconds after start, for the four listed export types, reads this level's unlock flag from
 * MgrData by LevelType index. If the level is locked, it shows the unlock view, whose callback
 * marks all six levels unlocked. Other export types keep the field's current value.
 */
using System.Collections;
using UnityEngine;

public class CheckUnlock : MonoBehaviour
{
  public enum LevelType
  {
    Bedroom, Kitchen, Archery, Stable, Armour, Hunting
  }
  public LevelType _LevelType;
  public bool _Unlock = true;
  
  IEnumerator Start()
  {
    yield return new WaitForSeconds(2);
    switch(App.Mgr._ExportType)
    {
      case ExportType.GoogleFree:
      case ExportType.AmazonFree:
      case ExportType.HuaWeiFree:
      case ExportType.ApplePay:
        _Unlock = App.Mgr.MgrData._LevelUnlock[(int)_LevelType];
        if (!_Unlock)
        {
          App.Mgr.MgrPrefab.CreateUnlockView(() =>
          {
            for (int i = 0; i < 6; i++)
              App.Mgr.MgrData._LevelUnlock[i] = true;
            _Unlock = true; ;
          });
        }
        break;
    }
  }
}
