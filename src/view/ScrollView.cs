/*
 * Lays out NGUI widgets in a soft-clipped panel as equal-width columns. AnchorIn reparents a
 * widget and anchors all four of its sides to a parent. AddElement then puts each new widget in
 * the next column through relative anchors and sets its top from the widget's aspect ratio.
 */
using UnityEngine;
using System.Collections.Generic;
using controller;

namespace view
{
	public static class NGUIExtensions
	{
		public static void AnchorIn(this UIRect widget, UIRect parent)
		{
			widget.transform.parent = parent.transform;
			widget.topAnchor.target = parent.transform;
			widget.leftAnchor.target = parent.transform;
			widget.rightAnchor.target = parent.transform;
			widget.bottomAnchor.target = parent.transform;
		}
	}

	[RequireComponent(typeof(UIPanel))]
	public class ScrollView: MonoBehaviour 
	{
		private UIPanel m_panel;

		[SerializeField]
		private int m_visibleElemnts = 3;

		[SerializeField]
		private float m_padding = 5;

		private List<UIWidget> m_childs = new List<UIWidget>();

		private void Awake()
		{
			m_panel = GetComponent<UIPanel>();

			m_panel.clipping =  UIDrawCall.Clipping.SoftClip;
		}

		public void AddElement(UIWidget element)
		{
			element.AnchorIn(m_panel);

			Bounds imageBounds = NGUIMath.CalculateAbsoluteWidgetBounds(element.transform);

			
			// Measured after reparenting; a zero-height widget makes this ratio divide by zero.
			float aspectRatioElement = imageBounds.size.x / imageBounds.size.y ;

			float childWidth = 1.0f / m_visibleElemnts;

			// With 3 visible elements each column is a third wide, so the third widget added spans
			// 2/3 to 1.
			float xPos = childWidth * m_childs.Count;

			element.leftAnchor.relative = xPos;
			element.rightAnchor.relative = xPos + childWidth;
			

			float viewWidth = m_panel.GetViewSize().x * childWidth ;

			// Example: a 900x300 panel with 3 columns gives 300 px, and a 2:1 widget gives 300 /
			// (300 * 2) = 0.5.
			float viewHeight = viewWidth / (m_panel.GetViewSize().y * aspectRatioElement);

			element.topAnchor.relative = viewHeight;


			m_childs.Add(element);
		}
	}
}
