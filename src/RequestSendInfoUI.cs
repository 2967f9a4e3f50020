/*
 * Row for a friend's life request: sending gives health to ReceiverID, then removes the row,
 * re-lays out the request grid and deletes the request by RequestID.
 */
using UnityEngine;

#pragma warning disable CS0108

public class RequestSendInfoUI : MonoBehaviour {

    public string RequestID;
    public UILabel InfoLabel;
    public string ReceiverID;

    public void OnSendClicked ()
    {
        Debug.Log ("Sent " + RequestID);

        Singleton<GameMaster>.Instance.FBServices.SendHealthByID (ReceiverID);
        NGUITools.Destroy (gameObject);
        Singleton<GUIManager>.Instance.RequestGRID.GetComponent<UIGrid> ().Reposition ();
        Singleton<GameMaster>.Instance.FBServices.DeleteAppRequestByID (RequestID);
    }
}
