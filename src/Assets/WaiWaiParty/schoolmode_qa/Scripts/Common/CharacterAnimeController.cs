/*
 * Plays a character's legacy Animation clips through a queue whose head is the clip playing now.
 * PlayAnime starts one clip and PlayAnimes queues a sequence. OnFinishAnime drops the head and
 * starts the next clip, or calls the stored callback once the queue is empty. Awake starts the
 * stand animation, which also creates the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アニメーションの再生を管理。
/// </summary>
public class CharacterAnimeController : MonoBehaviour
{
	public GameObject charaObj;
	public GameObject characterEmo;

	private Action m_OnFinishCallback;

	private CharaAtlasSetter m_CharaAtlasSetter;

	private Queue<string> m_Animes;

	void Awake()
	{
		PlayAnime("StandAnime");//最初は目パチ
	}

	private void Start() {
		if(characterEmo != null) {
			// Passing true includes inactive children. The first sprite is switched on even while
			// hidden, and then the whole emotion object is hidden.
			UISprite[] spries = characterEmo.GetComponentsInChildren<UISprite>(true);
			if(spries != null && spries.Length > 0) {
				spries[0].gameObject.SetActive(true);
				characterEmo.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 再生中でない場合のみ再生する
	/// </summary>
	/// <param name="anime">アニメーション名</param>
	public void PlayImmediate(string anime)
	{
		if (!charaObj.GetComponent<Animation>().IsPlaying(anime))
		{
			charaObj.GetComponent<Animation>().Play(anime);
		}
	}

	public void PlayAnime(string anime,
		float startTime = 0,
		Action onFinish = null)
	{
		// Each call replaces any earlier callback, even with null.
		m_OnFinishCallback = onFinish;
		if (m_Animes == null)
		{
			m_Animes = new Queue<string>();
		}

		if (m_Animes.Count > 0)
		{
			// Asking for the clip already at the head restarts it at startTime and keeps the rest
			// of the queue.
			if (m_Animes.Peek().Equals(anime))
			{
				PlayAnimation(this.charaObj, m_Animes.Peek(), startTime);
				return;
			}

			StopAnimation(this.charaObj, m_Animes.Peek());
			m_Animes.Clear();
		}
		
		m_Animes.Enqueue(anime);
		PlayAnimation(this.charaObj, m_Animes.Peek(), startTime);
	}

	public void PlayAnimes(string[] animes,
		Action onFinish = null)
	{
		m_OnFinishCallback = onFinish;
		// Relies on Awake having created the queue. An empty animes array makes the final Peek
		// throw.
		if (m_Animes.Count > 0)
		{
			StopAnimation(this.charaObj, m_Animes.Peek());
		}
		m_Animes.Clear();
		for (int i = 0; i < animes.Length; ++i)
		{
			m_Animes.Enqueue(animes[i]);
		}

		PlayAnimation(this.charaObj, m_Animes.Peek(), 0);
	}

	public void StopAnime()
	{
		charaObj.GetComponent<Animation>().Stop();
	}

	private void PlayAnimation(GameObject obj, string animationName,
		float startTime)
	{
		if(m_CharaAtlasSetter == null) {
			m_CharaAtlasSetter = GetComponent<CharaAtlasSetter>();
		}
		// Setting the time and then calling Sample applies the pose at startTime at once, so the
		// old pose does not show for a frame before Play.
		obj.GetComponent<Animation>()[animationName].time = startTime;
		obj.GetComponent<Animation>().Sample();
		obj.GetComponent<Animation>().Play(animationName);
	}

	private void StopAnimation(GameObject obj, string animationName)
	{
		// Rewinding and sampling leaves the character in the clip's first-frame pose after it
		// stops.
		obj.GetComponent<Animation>()[animationName].time = 0;
		obj.GetComponent<Animation>().Sample();
		obj.GetComponent<Animation>().Stop(animationName);
	}

	private bool IsPlayAnimation(GameObject obj, string animationName)
	{
		return obj.GetComponent<Animation>().IsPlaying(animationName);
	}

	private bool IsPlayAnimation(GameObject obj)
	{
		return obj.GetComponent<Animation>().isPlaying;
	}

	public bool IsPlayAnime(string anime)
	{
		return IsPlayAnimation(this.charaObj, anime);
	}

	public bool IsPlayAnime()
	{
		return IsPlayAnimation(this.charaObj);
	}

	private void ResetAlpha(GameObject go)
	{
		if(go != null) {
			go.GetComponent<UISprite>().alpha = 0;
		}
	}

	private void OnFinishAnime()
	{
		if (m_Animes.Count > 0)
		{
			m_Animes.Dequeue();
		}

		if (m_Animes.Count > 0)
		{
			PlayAnimation(this.charaObj,m_Animes.Peek(),0);
		}
		else
		{
			if (m_OnFinishCallback != null)
			{
				m_OnFinishCallback();
			}
		}
	}

}
