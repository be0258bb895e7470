using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Plays one AnimationClip at a given speed. Speed 0 pauses the clip where it is; setting the
/// saved speed again resumes it from there.
/// </summary>
public class SimpleAnimator : MonoBehaviour
{
	private AnimationClip	m_Clip = null;					// 再生中のクリップ
	private Playable		m_Playable = Playable.Create();	// 再生位置と再生速度

	// クリップを先頭から再生
	public void Play(AnimationClip clip, double speed)
	{
		m_Clip = clip;
		m_Playable.ResetTime(0f);
		m_Playable.SetSpeed(speed);
	}

	// 再生速度を取得
	public double GetPlaySpeed()
	{
		return m_Playable.GetSpeed();
	}

	// 再生速度を変更(0で一時停止)
	public void SetPlaySpeed(double speed)
	{
		m_Playable.SetSpeed(speed);
	}

	void Update()
	{
		if (m_Clip == null) {
			return;
		}

		m_Playable.SetTime(m_Playable.GetTime() + Time.deltaTime * m_Playable.GetSpeed());
	}
}
