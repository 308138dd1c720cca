namespace FenleLor 
{
	/// <summary>
	/// Combines all editor gui items that should be displayed.
	/// </summary>
	public class GUIElements
	{
		/// <summary>
		/// Only Editor Scroll Bars and Rulers
		/// </summary>
		public const EditorGUI Mini = EditorGUI.wpguiRuler | EditorGUI.wpguiVertScrollBar | EditorGUI.wpguiHorzScrollBar;

		/// <summary>
		/// Editor Scroll Bars, Rulers, PanelH1, PanelV2
		/// </summary>
		public const EditorGUI Standard = EditorGUI.wpguiRuler | EditorGUI.wpguiVertScrollBar | EditorGUI.wpguiHorzScrollBar |
			EditorGUI.wpguiPanelV2 | EditorGUI.wpguiPanelH1;

		/// <summary>
		/// All elements
		/// </summary>
		public const EditorGUI Maximal = EditorGUI.wpguiRuler | EditorGUI.wpguiVertScrollBar | EditorGUI.wpguiHorzScrollBar | EditorGUI.wpguiVertRuler | EditorGUI.wpguiPanelV1 | EditorGUI.wpguiPanelV2 | EditorGUI.wpguiPanelH1;
	}
}
