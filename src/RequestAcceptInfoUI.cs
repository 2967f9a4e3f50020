/*
 * Row for an incoming life request: accepting grants one life, refreshes the lives labels, removes
 * the row, re-lays out the grid and deletes the request by its ID.
 */
using UnityEngine;

#pragma warning disable CS0108

public class RequestAcceptInfoUI : MonoBehaviour {

    public string RequestID;
    public UILabel InfoLabel;
    public void OnAcceptClicked ()
    {
        Debug.Log ("accepted " + RequestID);

        Singleton<GUIManager>.Instance.livesManager.GiveOneLife ();
        Singleton<GUIManager>.Instance.OnLivesChanged ();
        NGUITools.Destroy (gameObject);
        Singleton<GUIManager>.Instance.RequestGRID.GetComponent<UIGrid> ().Reposition ();
        Singleton<GameMaster>.Instance.FBServices.DeleteAppRequestByID (RequestID);
    }
}
