using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// Indicates an animation effect when GridView3D shows a table group.
	/// </summary>
	public struct GridView3DAnimationSettings
	{
		TimeSpan m_duration;
		Int32 m_stepCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridView3DAnimationSettings"/> structure.
		/// </summary>
		/// <param name="duration">The animation duration for a one-step motion effect.</param>
		public GridView3DAnimationSettings(TimeSpan duration)
		{
			// The step count starts at zero here; nothing in this constructor fills in a step
			// count from MinimumSteps or DefaultSteps.
			this.m_duration = duration;
			this.m_stepCount = 0;
		}

		/// <summary>
		/// Gets or sets a <see cref="TimeSpan"/> that specifies the animation duration for a one-step motion effect.
		/// </summary>
		public TimeSpan Duration
		{
			get { return m_duration; }
			set { m_duration = value; }
		}

		internal Int32 AnimationSteps
		{
			get { return m_stepCount; }
			set { m_stepCount = value; }
		}

		/// <summary>
		/// Fixed values exposed as properties so callers read them like the other settings; they
		/// are not stored per instance.
		/// </summary>
		internal Int32 MinimumSteps
		{
			get { return 3; }
		}

		internal Int32 DefaultSteps
		{
			get { return 10; }
		}
	}
}
