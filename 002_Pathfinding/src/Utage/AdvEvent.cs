using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
	//イベント
	[System.Serializable]
	public class AdvEvent : UnityEvent<AdvEngine>
	{
	}
}
