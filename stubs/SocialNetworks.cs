// Stand-in for the share plug-in: the device's share sheet is not here, so the request is shown.
using UnityEngine;

public static class SocialNetworks
{
    public static void ShareURL(string title, string url) => Debug.Log("Share: " + title + " " + url);
}
