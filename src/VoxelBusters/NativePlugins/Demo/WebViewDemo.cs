/*
 * Declares inspector-editable settings for a web view demo (a URL, an HTML snippet, script strings
 * and URL schemes), with no behaviour of its own in this class.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class WebViewDemo : NPDisabledFeatureDemo
	{
		#region Fields

		[SerializeField]
		private		string		m_url;

		[SerializeField]
		[Multiline(6)]
		private		string		m_HTMLString;

		[SerializeField]
		private		string		m_javaScript;

		[SerializeField]
		private		string		m_evalString;

		/// <summary>
		/// Starts with three schemes, but values saved in the Unity inspector replace this
		/// initializer.
		/// </summary>
		[SerializeField]
		private		string[]	m_schemeList 		= new string[]{"unity", "mailto", "tel"};

		#endregion
	}
}
