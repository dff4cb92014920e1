/*
 * Places note sprites in a container, one per user tap while the gameplay waits for or receives
 * taps. It clears them when the game returns to its intro mode. Notes are kept in an array sized
 * from the gameplay's NotesCount and filled left to right by a running index that ClearNotes
 * resets to zero.
 */
using UnityEngine;

public class MusicalScoreManager : MonoBehaviour
{
	private const float MinNoteHeight = -17f;
	private const float HalfToneHeight = 11;

	[SerializeField]
	private RectTransform _notesContainer;
	[SerializeField]
	private RectTransform _notePrefab;

	private RectTransform[] _displayedNotes;
	private int _currentToneIndex;

	private void Start()
	{
		// Starts hidden.
		gameObject.SetActive(false);

		_displayedNotes = new RectTransform[SingletonMonoBehaviour<GamePlayScript>.Instance.NotesCount];
	}

	private void OnGameModeChanged(GameModeType gameModeType)
	{
		switch (gameModeType)
		{
			case GameModeType.WaitingForUser:
				ShowMusicalScore();
				break;
			case GameModeType.Intro:
				HideMusicalScore();
				break;
		}
	}

	private void OnUserTap(Vector2 tapPosition)
	{
		// Taps outside these two game modes add no note.
		if (SingletonMonoBehaviour<GamePlayScript>.Instance.CurrentGameMode != GameModeType.WaitingForUser &&
			SingletonMonoBehaviour<GamePlayScript>.Instance.CurrentGameMode != GameModeType.UserTaps)
		{
			return;
		}
		int currentIndex = SingletonMonoBehaviour<GamePlayScript>.Instance.GetCurrentSoundIndex();
		DisplayNote(currentIndex);
	}

	public void ShowMusicalScore()
	{
	}

	public void HideMusicalScore()
	{
		ClearNotes();
		gameObject.SetActive(false);
	}

	private void DisplayNote(int toneIndex)
	{
		Debug.Log("Displaying note of tone index: " + toneIndex);
		_displayedNotes[_currentToneIndex] = CreateNewNote(toneIndex, _currentToneIndex);
		_currentToneIndex++;
	}

	private RectTransform CreateNewNote(int toneHeight, int noteIndex)
	{
		var instance = Instantiate(_notePrefab);
		var width = instance.sizeDelta.x;
		// Notes sit one note width apart horizontally and rise 11 units per tone step from -17; a
		// width of 40, note 2 and tone 3 give (80, 16).
		var notePosition = new Vector3(width * noteIndex, MinNoteHeight + HalfToneHeight * toneHeight); 
		instance.position = notePosition;
		// The instance had no parent, so the position set above was its local position; passing
		// false keeps it, which turns the coordinates into offsets inside the container.
		instance.SetParent(_notesContainer, false);
		return instance;
	}

	private void PositionNote(RectTransform targetNote, int toneIndex)
	{
		
	}

	private void ClearNotes()
	{
		// The array is still null if this runs before Start.
		if (_displayedNotes != null)
		{
			for (int i = 0; i < _displayedNotes.Length; i++)
			{
				if (_displayedNotes[i] != null)
					Destroy(_displayedNotes[i].gameObject);
				_displayedNotes[i] = null;
			}
		}

		_currentToneIndex = 0;
	}
}
