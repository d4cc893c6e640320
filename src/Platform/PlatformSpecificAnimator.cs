/*
 * Replaces the animator's controller with the assigned one when the base criteria say not to keep
 * it.
 */
using UnityEngine;

namespace Platform
{
	public class PlatformSpecificAnimator : PlatformSpecific
	{
		public Animator animator;

		public RuntimeAnimatorController controller;

		protected override void Apply(bool keep)
		{
			if (!keep && animator != null)
			{
				animator.runtimeAnimatorController = controller;
			}
		}
	}
}
