/*
 * Quest list slot with no behaviour beyond its UnityModelRendererGroup base.
 */
using UnityEngine;
using IntrusiveReflection;
using model;

namespace view
{
	public class QuestSlot : UnityModelRendererGroup
	{
		public QuestSlot ()
		{
		}
	}
}
