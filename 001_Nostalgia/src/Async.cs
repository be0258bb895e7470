using System;
using System.Collections;
using UnityEngine;

namespace Nostalgia
{
	/// <summary>
	/// A batch of edits to a map carried out over frames by a coroutine on the map. The map adds the
	/// edits right after making it; they start on the next frame, kBatchSize a frame, as one undo
	/// group named title. isDone is set when the last is applied.
	/// </summary>
	public abstract class Async
	{
		private const int kBatchSize = 64;

		private Map _Map;
		private string _Title;
		private string _Info;
		private int _Applied;
		private bool _IsDone;

		protected Map map {
			get {
				return _Map;
			}
		}

		public string title {
			get {
				return _Title;
			}
		}

		/// <summary>
		/// What is being done, for a progress display.
		/// </summary>
		public string info {
			get {
				return _Info;
			}
		}

		public float progress {
			get {
				return count == 0 ? 1.0f : (float)_Applied / count;
			}
		}

		public bool isDone {
			get {
				return _IsDone;
			}
		}

		protected Async(Map map, string title, string info)
		{
			_Map = map;
			_Title = title;
			_Info = info;
			map.StartCoroutine (Run ());
		}

		protected abstract int count { get; }

		protected abstract void Apply(int index);

		protected abstract void Complete();

		private IEnumerator Run()
		{
			yield return null;

			ComponentUtility.IncrementCurrentGroup ();
			var groupIndex = ComponentUtility.GetCurrentGroup ();
			ComponentUtility.SetCurrentGroupName (_Title);

			while (_Applied < count)
			{
				var end = Math.Min (_Applied + kBatchSize, count);
				while (_Applied < end)
				{
					Apply (_Applied);
					_Applied++;
				}
				if (_Applied < count)
				{
					yield return null;
				}
			}
			Complete ();

			ComponentUtility.CollapseUndoOperations (groupIndex);
			_IsDone = true;
		}
	}
}
