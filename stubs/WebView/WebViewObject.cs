// Stand-in for the WebView plug-in (WebViewObject): keeps the page address and visibility for the host to show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	// Every address loaded by any web view, oldest first.
	public static readonly List<string> Loaded = new List<string>();
	public string Url;
	public bool Visible;

	public void Init(Action<string> cb) { }
	public void LoadURL(string url) { Url = url; Loaded.Add(url); }
	public void SetVisibility(bool v) { Visible = v; }
	public void SetMargins(int left, int top, int right, int bottom) { }
}
