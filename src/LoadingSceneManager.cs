/*
 * Changes scene in two steps. The static LoadLevel stores the target name and switches to the
 * loading scene, where Start loads the target additively, reports progress to the event and the
 * slider every frame, then fires the completion event and destroys its own GameObject.
 * _levelToLoad is static so it survives the scene switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingSceneManager : MonoBehaviour
{
	public UnityEvent<float> OnLoadingProgress;
	public UnityEvent OnLoadingCompleted;
	
	[SerializeField] private Slider _slider = null;
	private static string _levelToLoad;

	private void Start()
	{
		StartCoroutine(SceneLoadingCoroutine(_levelToLoad));
	}
	
	private IEnumerator SceneLoadingCoroutine(string levelName)
	{
		// Loading additively keeps the loading scene's objects in place while the target scene
		// comes in.
		AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync(levelName);

		while (!asyncOperation.isDone)
		{
			if (OnLoadingProgress != null)
			{
				OnLoadingProgress.Invoke(asyncOperation.progress);
			}
			
			float progress = asyncOperation.progress;

			// The slider shows 0 for progress below 0.34, e.g. 0.2 shows 0 and 0.5 shows 0.5,
			// while OnLoadingProgress always receives the raw value.
			if (progress < 0.34)
			{
				progress = 0f;
			}
			
			_slider.value = progress;
			yield return null;
		}

		if (OnLoadingCompleted != null)
		{
			OnLoadingCompleted.Invoke();
		}
		
		UnloadLoadingScene();
	}

	private void UnloadLoadingScene()
	{
		// Only this component's GameObject is destroyed; other objects from the loading scene are
		// left in place.
		Destroy(gameObject);
	}
	
	public static void LoadLevel(string sceneName)
	{
		_levelToLoad = sceneName;
		Application.LoadLevel(SceneNames.LoadingScene);
	}
}
