/*
 * Example menu that shows a box for a profile picture, lets the user edit a Graph API query and
 * sends it with FB.API; the callback checks the reply for a picture field and then starts a
 * coroutine that copies the screen into profilePic, which the box shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.MiniJSON;
using System;

namespace Facebook.Unity.Example {
    class GraphRequest : MenuBase
    {
        string apiQuery = "/me?fields=name,picture";

        Texture2D profilePic;

        protected override void GetGui()
        {
            GUILayout.BeginVertical();
            GUILayout.Box("Your Profile Picture:");

            // The height keeps the box at 16:9 using integer division, e.g. a width of 1040 gives
            // 960 by 540.
            GUILayout.Box(this.profilePic, GUILayout.Width(Screen.width - 80), GUILayout.Height((Screen.width - 80) / 16 * 9));

            this.apiQuery = GUILayout.TextField(this.apiQuery, GUILayout.MinHeight(30), GUILayout.Width(Screen.width - 80));

            // With the default query and no picture yet, the request is sent on every GUI pass,
            // without a button press, until profilePic is set.
            if (this.ButtonWithLabel("Graph API: /me?fields=name,picture") || (apiQuery.Equals("/me?fields=name,picture") && profilePic == null))
            {
                FB.API(this.apiQuery, HttpMethod.GET, this.ProfilePhotoCallback);
            }

            GUILayout.EndVertical();
        }

        /// <summary>
        /// Callback method for profile picture
        /// </summary>
        private void ProfilePhotoCallback(IGraphResult result)
        {
            Dictionary<string,object> r = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
            // A failed request, or one that asks for no picture, has none to show.
            if (r == null || !r.ContainsKey("picture"))
                return;
            Dictionary<string,object> picture = r["picture"] as Dictionary<string,object>;
            Dictionary<string,object> data = picture["data"] as Dictionary<string,object>;
            string url = data["url"] as string;

            StartCoroutine(TakeScreenshot());
        }

        IEnumerator TakeScreenshot()
        {
            // Waiting for the end of the frame lets rendering finish, so ReadPixels reads a
            // complete screen.
            yield return new WaitForEndOfFrame();

            var width = Screen.width;
            var height = Screen.height;
            var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            // Apply uploads the read pixels to the GPU so the box can draw them.
            tex.Apply();

            this.profilePic = tex;

            yield break;
        }
    }
}
