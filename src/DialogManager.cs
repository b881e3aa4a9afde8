/*
 * Keeps a static stack of named dialogs and switches between them with timed show and hide
 * transitions. Push, Replace and GoBack each update the stack and then start TransitionCoroutine.
 * The coroutine hides the old dialog, shows the new one and clears the Transitioning flag. While
 * that flag is set, any further change throws. Prefabs load from Resources, and dialogs can
 * redirect to another dialog or be disposed when they leave the stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class DialogManager : MonoBehaviour
{
	static DialogManager _instance;
	public static DialogManager Instance
	{
		get
		{
			// The scene is searched on first use only; it throws when zero or several managers are
			// found.
			if (_instance == null)
			{
				var objects = FindObjectsOfType<DialogManager>();
				if (objects.Length == 0)
				{
					throw new Exception("No DialogManager found in scene, please add one.");
				}

				if (objects.Length > 1)
				{
					throw new Exception("Multiple DialogManagers found in scene, please remove all but one.");
				}

				_instance = objects[0];
			}

			return _instance;
		}
	}

	[SerializeField] string _resourcePath = "UI/Dialogs";
	[SerializeField] string _initialDialog = "Splash";
	[SerializeField] Transform _dialogParent;
	[SerializeField] bool _initializeOnStart;
	[SerializeField] bool _overlapTransitions = true;

	void Start()
	{
		if (_initializeOnStart)
		{
			EnsureInitialized();
		}
	}

	void ShowInitialDialog()
	{
		if (!string.IsNullOrEmpty(_initialDialog))
		{
			PushDialog(_initialDialog);
		}
	}

	public static bool Transitioning { get; private set; }
	public static NamedDialog TransitioningTo { get; private set; }
	public static NamedDialog TransitioningFrom { get; private set; }

	static Dictionary<string, Dialog> _prefabCache = new Dictionary<string, Dialog>();
	static List<NamedDialog> _stack = new List<NamedDialog>();
	static object _message;

	public class NamedDialog : IDestroyable
	{
		string _rewrite;

		public NamedDialog(string name)
		{
			Name = name;
		}

		public NamedDialog(string name, Dialog dialog)
		{
			Name = name;
			Dialog = dialog;
		}

		public string Name { get; private set; }
		public Dialog Dialog { get; private set; }

		void IDestroyable.DestroyIfNeeded()
		{
			if (Dialog != null && !Dialog.KeepInMemory)
			{
				Destroy(Dialog.gameObject);
				Dialog = null;
			}
		}

		void IDestroyable.Rewrite(string dialog)
		{
			_rewrite = dialog;
		}

		/// <summary>
		/// A pending rewrite swaps the entry's name and drops its instance, so the next load
		/// creates the rewritten dialog.
		/// </summary>
		void IDestroyable.LoadIfNeeded(Func<string, Dialog> loadFunction)
		{
			if (_rewrite != null)
			{
				Dialog = null;
				Name = _rewrite;
				_rewrite = null;
			}

			if (Dialog == null)
			{
				Dialog = loadFunction(Name);
			}
		}
	}

	static Dialog GetPrefab(string name)
	{
		Dialog result;
		if (!_prefabCache.TryGetValue(name, out result))
		{
			// For example, the default path "UI/Dialogs" and the name "Game" load
			// "UI/Dialogs/Game". Only prefabs whose CachePrefab is true are kept.
			var path = string.IsNullOrEmpty(Instance._resourcePath) ? name : Instance._resourcePath + "/" + name;
			result = Resources.Load<Dialog>(path);
			if (result == null)
			{
				throw new Exception("DialogManager: Can not find dialog named " + name);
			}

			if (result.CachePrefab)
			{
				_prefabCache[name] = result;
			}
		}

		return result;
	}

	static Dialog CreateFromPrefab(string name)
	{
		var prefab = GetPrefab(name);
		var instance = Instantiate(prefab);
		instance.Initialize();
		return instance;
	}

	static NamedDialog GetNextDialog(string dialogName)
	{
		NamedDialog target = null;

		// Follows the redirect chain on prefabs only; just the last dialog in the chain is
		// instantiated and initialized.
		while (dialogName != null)
		{
			target = new NamedDialog(dialogName, GetPrefab(dialogName));
			dialogName = target.Dialog.InterruptWithOtherDialog();
		}

		var dialog = Instantiate(target.Dialog);
		dialog.Initialize();

		return new NamedDialog(target.Name, dialog);
	}

	public static T GetDialogPrefab<T>(string name) where T : Dialog
	{   
		Dialog result;
		if (_prefabCache.TryGetValue(name, out result))
		{
			if (result is T)
			{
				return result as T;
			}

			return null;
		}

		result = GetPrefab(name);
		if (result is T)
		{
			return result as T;
		}
        
		return null;
	}

	public static void EnsureInitialized()
	{
		// The initial dialog is pushed only if no instance has been resolved yet, because the
		// Instance getter sets _instance.
		if (_instance == null)
		{
			Instance.ShowInitialDialog();
		}
	}

	public static void PushDialog(string dialogName, object message = null)
	{
		EnsureNotTransitioning();

		var target = GetNextDialog(dialogName);

		_message = message;
		TransitioningFrom = Current;
		TransitioningTo = target;
		_stack.Add(TransitioningTo);
		Transition(false);
	}

	public static void RewriteCurrentEntry(string dialogName)
	{
		((IDestroyable)Current).Rewrite(dialogName);
	}

	public static void ReplaceDialog(string dialogName, object message = null)
	{
		EnsureNotTransitioning();

		// The target is instantiated before the empty-stack check, so it already exists when that
		// exception is thrown.
		var target = GetNextDialog(dialogName);

		if (_stack.Count == 0)
		{
			throw new Exception("DialogManager: Unable to replace current dialog because there is no dialog under it.");
		}

		_message = message;
		TransitioningFrom = Current;
		TransitioningTo = target;
		_stack.RemoveAt(_stack.Count - 1);
		_stack.Add(TransitioningTo);
		Transition(true);
	}

	public static void GoBack()
	{
		EnsureNotTransitioning();

		if (_stack.Count <= 1)
		{
			throw new Exception("DialogManager: Unable to go back because there is no previous dialog.");
		}

		_message = null;
		((IDestroyable)Previous).LoadIfNeeded(CreateFromPrefab);
		TransitioningFrom = Current;
		TransitioningTo = Previous;
		_stack.RemoveAt(_stack.Count - 1);
		Transition(true);
	}

	private static void Transition(bool disposePrevious)
	{
		Transitioning = true;
		Instance.StartCoroutine(Instance.TransitionCoroutine(disposePrevious));
	}

	IEnumerator TransitionCoroutine(bool disposePrevious)
	{
		var from = TransitioningFrom == null ? null : TransitioningFrom.Dialog;
		var to = TransitioningTo.Dialog;

		if (_overlapTransitions)
		{
			if (from != null)
			{
				from.Hide();
				StartCoroutine(DelayedKill(TransitioningFrom, from.HideTransitionTime, disposePrevious));
			}

			// In overlap mode, showing is delayed so both transitions end together. For example, a
			// 0.8 hide and a 0.5 show wait 0.3 seconds, then show.
			var maxTransition = Mathf.Max(to.ShowTransitionTime, from == null ? 0 : from.HideTransitionTime);

			if (maxTransition > to.ShowTransitionTime)
			{
				yield return new WaitForSeconds(maxTransition - to.ShowTransitionTime);
			}
		}
		else
		{
			// Without overlap, the old dialog fully hides and is detached before the new one is
			// parented and shown.
			if (from != null)
			{
				from.Hide();
				yield return new WaitForSeconds(from.HideTransitionTime);
				from.OnHidden();
				DetachAndKill(TransitioningFrom, disposePrevious);
			}
		}

		to.transform.SetParent(GetParentTransform(), false);
		to.Show(_message);

		yield return new WaitForSeconds(to.ShowTransitionTime);
		to.OnShown();

		Transitioning = false;
		TransitioningFrom = null;
		TransitioningTo = null;
	}

	IEnumerator DelayedKill(NamedDialog dialog, float delay, bool dispose)
	{
		yield return new WaitForSeconds(delay);
		dialog.Dialog.OnHidden();
		DetachAndKill(dialog, dispose);
	}

	void DetachAndKill(NamedDialog dialog, bool dispose)
	{
		// Hibernate runs and the dialog leaves the hierarchy; it is destroyed only when dispose is
		// set and the dialog doesn't keep itself in memory.
		dialog.Dialog.Hibernate();
		dialog.Dialog.transform.SetParent(null, false);

		if (dispose)
		{
			((IDestroyable)dialog).DestroyIfNeeded();
		}
	}

	Transform GetParentTransform()
	{
		return _dialogParent != null ? _dialogParent : transform;
	}

	static void EnsureNotTransitioning()
	{
		if (Transitioning)
		{
			throw new Exception("DialogManager: The current dialog can not be changed while transitioning.");
		}
	}

	private interface IDestroyable
	{
		void DestroyIfNeeded();
		void Rewrite(string dialog);
		void LoadIfNeeded(Func<string, Dialog> loadFunction);
	}

	public static NamedDialog Previous { get { return _stack.Count > 1 ? _stack[_stack.Count - 2] : null; } }
	public static NamedDialog Current { get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; } }
}
