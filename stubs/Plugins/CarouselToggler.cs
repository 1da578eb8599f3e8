// Stand-in for the AsPerSpec CarouselToggler plug-in: a scrolling carousel of Toggles. There is no
// scrolling here; SnapTo(index) stands in for the user's scroll coming to rest on a toggle.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AsPerSpec
{
	public class CarouselToggler : MonoBehaviour
	{
		public bool verticalWrap, horizontalWrap;
		public float inertiaStopThreshold;
		public event Action<Toggle> OnSnapEnded;

		Toggle[] Toggles => GetComponentsInChildren<Toggle>();

		public void SnapToClosest() => SnapEnded(Toggles.FirstOrDefault(t => t.isOn));
		public void CenterOnToggled() => SnapEnded(Toggles.FirstOrDefault(t => t.isOn));

		/// <summary>The user's scroll stops on the index-th toggle: it is reported, then turned on.</summary>
		public void SnapTo(int index)
		{
			Toggle target = Toggles[index];
			SnapEnded(target);
			target.isOn = true;
		}

		void SnapEnded(Toggle target)
		{
			if (target != null) OnSnapEnded?.Invoke(target);
		}
	}
}
