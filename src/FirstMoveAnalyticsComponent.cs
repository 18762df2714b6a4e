/*
 * Logs one analytics event the first time character input has a nonzero vertical or horizontal
 * axis, then ignores later input.
 */
#pragma warning disable 162, 219, 414
internal sealed class FirstMoveAnalyticsComponent : IAuthorityComponent, IInputComponent, Svelto.ES.Legacy.IComponent {
	/// <summary>
	/// Static, so every instance shares this flag and at most one event is logged across all of
	/// them.
	/// </summary>
	private static bool _hasMoved;

	public void HandleCharacterInput(InputCharacterData input) {
		if (!_hasMoved) {
			if (input[CharacterInputAxis.VERTICAL] != 0f || input[CharacterInputAxis.HORIZONTAL] != 0f) {
				AnalyticsEvents.LogTimedPromptReminder();
				_hasMoved = true;
			}
		}
	}

	public void ResetState() {
	}
}
