/*
 * Runs the game's Facebook features through the SPFacebook plugin singleton: login, the inbox of
 * requests from friends, sending lives and invites, and sharing. A successful login sets
 * GameMaster's flag, swaps the login buttons for the ask-friends button and loads the pending
 * requests. The JSON answer is parsed into FBRequestData and rebuilt as one grid row per life sent
 * or asked, and the new-mail mark then follows the grid's child count. Every send and share goes
 * through LoggedIn, which opens the login panel instead of acting while logged out.
 */
using UnityEngine;
using Newtonsoft.Json;
using SA.Social;

/// <summary>
/// Facebook: login, the inbox of lives sent and asked for by friends, asking for and sending lives,
/// invites and shares. Actions that need the network show the login panel while logged out.
/// </summary>
public class FacebookServices : MonoBehaviour
{
    /// <summary>
    /// The request data words: a life sent to a friend, a life asked of friends, an invite.
    /// </summary>
    public const string LifeSent = "life_sent";
    public const string LifeAsked = "life_asked";
    public const string Invite = "invite";
    /// <summary>
    /// Play Store market link attached to every share.
    /// </summary>
    public const string GameLink = "market://details?id=com.jaldebex.candygliders";

    private SPFacebook FB
    {
        get { return SA.Pattern.Singleton<SPFacebook>.instance; }
    }

    public void Init ()
    {
        FB.Init ();
    }

    public void FBLogin ()
    {
        FB.Login (OnLogin);
    }

    void OnLogin (bool success)
    {
        // On failure nothing changes: the flag stays unset and the login panel stays as it was.
        if (!success)
        {
            return;
        }
        GUIManager gui = Singleton<GUIManager>.Instance;
        GameMaster.Instance.IsLoggedIntoFB = true;
        gui.HidePanel (gui.FBLoginPanel);
        NGUITools.SetActive (gui.fbLoginButton, false);
        NGUITools.SetActive (gui.FBLoginButton_GetMorePnl, false);
        NGUITools.SetActive (gui.FBAskFriends_GetMorePnl, true);
        // Fills the inbox so the new-mail mark shows requests that wait.
        RetriveAppRequests ();
    }

    public void RetriveAppRequests ()
    {
        // A null answer leaves the grid and the new-mail mark as they were.
        FB.LoadAppRequests (ShowAppRequests);
    }

    void ShowAppRequests (string json)
    {
        if (json == null)
        {
            return;
        }
        FBRequestData.RootObject requests = JsonConvert.DeserializeObject<FBRequestData.RootObject> (json);
        GUIManager gui = Singleton<GUIManager>.Instance;
        // Clears the old rows so a reload does not duplicate them. The loop ends only because
        // NGUITools.Destroy takes the child off the grid at once; a destroy that waited for the
        // end of the frame would keep childCount above zero forever.
        while (gui.RequestGRID.transform.childCount > 0)
        {
            NGUITools.Destroy (gui.RequestGRID.transform.GetChild (0).gameObject);
        }
        foreach (FBRequestData.Datum request in requests.data)
        {
            // A life sent with no sender still gets a row named "A friend". A life asked with no
            // sender is skipped, since its row needs from.id as the receiver.
            string friend = request.from != null ? request.from.name : "A friend";
            // Requests with any other data word, such as an invite, get no row and so do not count
            // toward the new-mail mark.
            if (request.data == LifeSent)
            {
                RequestAcceptInfoUI accept = NGUITools.AddChild (gui.RequestGRID, gui.RequestAcceptPrefab).GetComponent<RequestAcceptInfoUI> ();
                accept.RequestID = request.id;
                accept.InfoLabel.text = friend + " sent you a life";
            }
            else if (request.data == LifeAsked && request.from != null)
            {
                RequestSendInfoUI send = NGUITools.AddChild (gui.RequestGRID, gui.RequestSendPrefab).GetComponent<RequestSendInfoUI> ();
                send.RequestID = request.id;
                send.ReceiverID = request.from.id;
                send.InfoLabel.text = friend + " asks for a life";
            }
        }
        gui.RequestGRID.GetComponent<UIGrid> ().Reposition ();
        // The mark shows when at least one row was added.
        ShowNewMail ();
    }

    /// <summary>
    /// The new-mail mark shows while the inbox holds requests.
    /// </summary>
    void ShowNewMail ()
    {
        GUIManager gui = Singleton<GUIManager>.Instance;
        NGUITools.SetActive (gui.newMail, gui.RequestGRID.transform.childCount > 0);
    }

    public void DeleteAppRequestByID (string requestId)
    {
        FB.DeleteAppRequest (requestId);
        // ShowNewMail counts the rows still in the grid, and this method removes none. The mark
        // goes off only if the caller took the row out of the grid first.
        ShowNewMail ();
    }

    public void SendHealthByID (string friendId)
    {
        // Answers one friend's ask by sending only to that id. The other senders pass null, naming
        // no recipient.
        Send ("Here is a life for you!", LifeSent, new string[] { friendId });
    }

    public void RequestHealth ()
    {
        Send ("I am out of lives, please send me one!", LifeAsked, null);
    }

    public void SendHealth ()
    {
        Send ("Here is a life for you!", LifeSent, null);
    }

    public void InviteFBFriends ()
    {
        Send ("Come and fly the rocket-glider with me!", Invite, null);
    }

    public void ShareCurrentLevelScoreToFB ()
    {
        Share ("I scored " + Singleton<GUIManager>.Instance.scoreWonLabel.text + " on level " + GameMaster.Instance.CurrentLevel + " of the rocket-glider game!");
    }

    public void ShareMyGame ()
    {
        Share ("Steer the rocket-glider up, collect the candies, dodge the aliens!");
    }

    void Send (string message, string data, string[] to)
    {
        // While logged out the request is dropped, not kept for after login.
        if (LoggedIn ())
        {
            FB.SendAppRequest (message, data, to);
        }
    }

    void Share (string text)
    {
        if (LoggedIn ())
        {
            FB.Share ("Rocket glider", text, GameLink);
        }
    }

    bool LoggedIn ()
    {
        if (!FB.IsLoggedIn)
        {
            Singleton<GUIManager>.Instance.ShowPanel (Singleton<GUIManager>.Instance.FBLoginPanel);
        }
        return FB.IsLoggedIn;
    }
}
