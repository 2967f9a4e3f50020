// Stand-in for the Facebook add-on (SA.Pattern.Singleton, SA.Social.SPFacebook): sign-in and social network, plain and local.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace SA.Pattern
{
    /// <summary>
    /// One living instance of T on its own kept object; made again once the engine destroyed it.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

namespace SA.Social
{
    public class FBFriend
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// A request that a friend sent to the player, in the shape the network answers with.
    /// </summary>
    public class FBAppRequest
    {
        public string Id { get; set; }
        public string Data { get; set; }
        public string Message { get; set; }
        public FBFriend From { get; set; }
    }

    /// <summary>
    /// A request the player sent; To null means the friends picked in the request dialog.
    /// </summary>
    public class FBSentRequest
    {
        public string[] To;
        public string Data;
        public string Message;
    }

    public class FBPost
    {
        public string Title;
        public string Text;
        public string Link;
    }

    public class SPFacebook : SA.Pattern.Singleton<SPFacebook>
    {
        public bool IsInitialized { get; private set; }
        public bool IsLoggedIn { get; private set; }

        /// <summary>
        /// What reached the network: the player's pending requests, and what the player sent and shared.
        /// </summary>
        public readonly List<FBAppRequest> AppRequests = new List<FBAppRequest>();
        public readonly List<FBSentRequest> SentRequests = new List<FBSentRequest>();
        public readonly List<FBPost> Posts = new List<FBPost>();
        private readonly Dictionary<string, string> friendIds = new Dictionary<string, string>();
        private int nextRequestId = 1;

        public void Init()
        {
            IsInitialized = true;
        }

        public void Login(Action<bool> onResult)
        {
            IsLoggedIn = IsInitialized;
            Debug.Log(IsLoggedIn ? "Facebook: logged in" : "Facebook: not initialized");
            onResult?.Invoke(IsLoggedIn);
        }

        /// <summary>
        /// Hook for the host: a friend (by name) sends the player a request with this data word.
        /// </summary>
        public FBAppRequest QueueFriendRequest(string friendName, string data, string message)
        {
            if (!friendIds.TryGetValue(friendName, out string id))
            {
                id = (100001 + friendIds.Count).ToString();
                friendIds[friendName] = id;
            }
            var request = new FBAppRequest { Id = (nextRequestId++).ToString(), Data = data, Message = message, From = new FBFriend { Name = friendName, Id = id } };
            AppRequests.Add(request);
            return request;
        }

        /// <summary>
        /// The player's pending requests as the network's JSON: {"data":[{id, data, message, from{name,id}}], "paging":...}; null when logged out.
        /// </summary>
        public void LoadAppRequests(Action<string> onResult)
        {
            string json = null;
            if (LoggedIn("load requests"))
            {
                var root = new { Data = AppRequests, Paging = new { Cursors = new { Before = AppRequests.FirstOrDefault()?.Id, After = AppRequests.LastOrDefault()?.Id } } };
                json = JsonSerializer.Serialize(root, new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase });
            }
            onResult?.Invoke(json);
        }

        public void DeleteAppRequest(string requestId)
        {
            if (LoggedIn("delete request") && AppRequests.RemoveAll(r => r.Id == requestId) > 0)
            {
                Debug.Log("Facebook: request " + requestId + " deleted");
            }
        }

        public void SendAppRequest(string message, string data, string[] to)
        {
            if (LoggedIn("send request"))
            {
                SentRequests.Add(new FBSentRequest { To = to, Data = data, Message = message });
                Debug.Log("Facebook: request '" + data + "' sent to " + (to == null ? "friends picked in the dialog" : string.Join(", ", to)) + ": " + message);
            }
        }

        public void Share(string title, string text, string link)
        {
            if (LoggedIn("share"))
            {
                Posts.Add(new FBPost { Title = title, Text = text, Link = link });
                Debug.Log("Facebook: shared '" + title + "': " + text + " " + link);
            }
        }

        private bool LoggedIn(string what)
        {
            if (!IsLoggedIn)
            {
                Debug.LogWarning("Facebook: cannot " + what + " while logged out");
            }
            return IsLoggedIn;
        }
    }
}
