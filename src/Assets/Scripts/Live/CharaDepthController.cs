using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターの描画順 (NGUI の depth) を管理する
/// RegisterCharaDelta: 呼び出し側が ChangeDelta で並べる
/// RegisterChara: 画面の奥 (y が大きい) から順に毎フレーム自動で並べる
/// </summary>
public class CharaDepthController : MonoBehaviour
{
	private const int DEPTH_STEP = 40;

	private static CharaDepthController s_Instance;

	public static CharaDepthController Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("CharaDepthController").AddComponent<CharaDepthController>();
			}
			return s_Instance;
		}
	}

	// キャラごとのウィジェットと元の depth
	private readonly Dictionary<GameObject, KeyValuePair<UIWidget, int>[]> m_BaseDepth = new Dictionary<GameObject, KeyValuePair<UIWidget, int>[]>();
	private readonly List<GameObject> m_AutoSort = new List<GameObject>();

	void Awake()
	{
		if (s_Instance == null)
		{
			s_Instance = this;
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	public void RegisterCharaDelta(GameObject chara)
	{
		if (chara == null)
		{
			return;
		}
		var widgets = chara.GetComponentsInChildren<UIWidget>(true);
		var depths = new KeyValuePair<UIWidget, int>[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			depths[i] = new KeyValuePair<UIWidget, int>(widgets[i], widgets[i].depth);
		}
		m_BaseDepth[chara] = depths;
	}

	public void RegisterChara(GameObject chara)
	{
		RegisterCharaDelta(chara);
		if (chara != null && !m_AutoSort.Contains(chara))
		{
			m_AutoSort.Add(chara);
		}
	}

	/// 元の depth に delta を足す
	public void ChangeDelta(GameObject chara, int delta)
	{
		KeyValuePair<UIWidget, int>[] depths;
		if (chara == null || !m_BaseDepth.TryGetValue(chara, out depths))
		{
			return;
		}
		foreach (var d in depths)
		{
			if (d.Key != null)
			{
				d.Key.depth = d.Value + delta;
			}
		}
	}

	public void ResetDelta(GameObject chara)
	{
		ChangeDelta(chara, 0);
	}

	void LateUpdate()
	{
		m_AutoSort.RemoveAll(c => c == null);
		if (m_AutoSort.Count == 0)
		{
			return;
		}
		m_AutoSort.Sort((a, b) => b.transform.localPosition.y.CompareTo(a.transform.localPosition.y));
		for (int i = 0; i < m_AutoSort.Count; i++)
		{
			ChangeDelta(m_AutoSort[i], (i + 1) * DEPTH_STEP);
		}
	}
}
