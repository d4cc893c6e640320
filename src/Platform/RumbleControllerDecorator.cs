/*
 * Logs each rumble and controller-audio call with its arguments, then forwards it to the wrapped
 * controller, or to RumbleControllerNull when none is given. IsSupported is passed through without
 * logging.
 */
using UnityEngine;

namespace Platform
{
	public class RumbleControllerDecorator : ServiceDecorator<IRumbleController>, IRumbleController
	{
		public RumbleControllerDecorator () {}
		public RumbleControllerDecorator (IRumbleController wrapped) : base (wrapped)
		{}

		protected override IRumbleController GetNullService ()
		{
			return new RumbleControllerNull ();
		}

		public void StartRumble (RumblePattern pattern)
		{
			LogFormat ("StartRumble '{0}'", pattern);
			wrapped.StartRumble (pattern);
		}

		public void StartRumble (RumblePattern pattern, int pointerId)
		{
			// The placeholders are swapped so the pointer id shows first: pattern X on pointer 2
			// logs as StartRumble[2] 'X'.
			LogFormat ("StartRumble[{1}] '{0}'", pattern, pointerId);
			wrapped.StartRumble (pattern, pointerId);
		}

		public void StopRumble ()
		{
			Log ("StopRumble");
			wrapped.StopRumble ();
		}

		public void StopRumble (int pointerId)
		{
			LogFormat ("StopRumble[{0}]", pointerId);
			wrapped.StopRumble (pointerId);
		}

		public void PlayOnController (AudioSource source)
		{
			// Prints <null> when the source or its clip is missing, so logging never reads the
			// name of a null clip.
			LogFormat ("PlayOnController '{0}'", source == null || source.clip == null ? "<null>" : source.clip.name);
			wrapped.PlayOnController (source);
		}

		public void PlayOnController (int pointerId, AudioSource source)
		{
			LogFormat ("PlayOnController[{0}] '{1}'", pointerId, source == null || source.clip == null ? "<null>" : source.clip.name);
			wrapped.PlayOnController (pointerId, source);
		}

		public void RegisterPointerId (int pointerId, int controllerId)
		{
			// Logs as pointerId -> controllerId, for example RegisterPointerId 1 -> 0.
			LogFormat ("RegisterPointerId {0} -> {1}", pointerId, controllerId);
			wrapped.RegisterPointerId (pointerId, controllerId);
		}

		public bool IsSupported { get { return wrapped.IsSupported; } }
	}
}
