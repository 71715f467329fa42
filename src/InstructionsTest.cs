/*
 * Editor context-menu actions that call LevelInstructions with text only, sounds only, or both, so
 * each display case can be checked by hand.
 */
using QuateVia.ingame;
using UnityEngine;

public class InstructionsTest : MonoBehaviour
{
	public LevelInstructions levelInstructions;
	public AudioClip[] testSounds;

	[ContextMenu("TestText")]
	private void TestText()
	{
		levelInstructions.ShowInstructions("Testing text!", null);
	}

	[ContextMenu("TestSound")]
	private void TestSound()
	{
		levelInstructions.ShowInstructions(null, testSounds);
	}

	[ContextMenu("TestBoth")]
	private void TestBoth()
	{
		// Long text with blank lines checks how the layout handles overflow.
		levelInstructions.ShowInstructions("Climb the correct ladder. Enter. This is actually longer text than usual. Does it still work alright?\n\nMaybe it does?", testSounds);
	}
}
