using UnityEngine;

/// <summary>
/// A sweet (omanjyu) carried by a leaf: it goes to the pot as a ticket does, with its own sound.
/// </summary>
public class Omanjyu : Ticket {

	protected override int GetSe() {
		return SoundPlayer.SE_OMANJYU;
	}
}
