using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Animation events.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Direction that the tweened objects should animate in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward have the same values as DisableAfterReverse and DisableAfterForward,
		/// with zero as the neutral member in both enums.
		/// </summary>
		Reverse    = -1,
		Toggle     =  0,
		Forward    =  1,
	}

	/// <summary>
	/// Options for enabling the collider when the animation completes.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	/// <summary>
	/// Options for disabling the collider when the animation completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signed like Direction: -1 goes with Reverse, 1 with Forward, and 0 disables nothing.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable        =  0,
		DisableAfterForward =  1,
	}
}
