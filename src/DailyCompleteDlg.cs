/*
 * A dialog subclass whose Start only runs the base Start.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class DailyCompleteDlg : Dialog {
  protected override void Start() {
    base.Start();
  }
  void Update() {
    
  }
}
