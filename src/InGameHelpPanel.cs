/*
 * Closes an in-game help overlay: restores normal time, tweens the panel 200 units down over one
 * second, ignoring timescale, and hides it.
 */
using UnityEngine;
using DG.Tweening;

public class InGameHelpPanel : MonoBehaviour {


    public void OnCloseWindow ()
    {
        Time.timeScale = 1f;

        transform.DOLocalMoveY (transform.localPosition.y - 200, 1.0f).SetEase (Ease.InSine).SetUpdate (true);
        Singleton<GUIManager>.Instance.HidePanel (this.gameObject.GetComponent<UIPanel> ());
    }

}
