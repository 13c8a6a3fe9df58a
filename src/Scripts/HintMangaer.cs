using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// ワードボムのヒントと答えの単語（Resources の WordBomb/HintData と WordData、JSON）。
/// ヒントの Answers は単語のID。答えの AnswerData.Index はそのヒントの番号。
/// </summary>
public class HintMangaer
{
	private static HintMangaer s_Instance;

	public static HintMangaer Instance
	{
		get { return s_Instance ?? (s_Instance = new HintMangaer()); }
	}

	private List<HintData> m_Hints = new List<HintData>();
	private List<AnswerData> m_Answers = new List<AnswerData>();

	/// <summary>ヒントと単語を読み、答えの一覧を作る</summary>
	public void Init()
	{
		m_Hints = Load<HintData>("WordBomb/HintData");
		Dictionary<int, WordData> words = Load<WordData>("WordBomb/WordData").ToDictionary(w => w.Id);
		m_Answers = new List<AnswerData>();
		for (int i = 0; i < m_Hints.Count; i++)
		{
			foreach (int id in m_Hints[i].Answers ?? new int[0])
			{
				WordData word;
				if (words.TryGetValue(id, out word))
				{
					m_Answers.Add(new AnswerData(word.Word, i));
				}
			}
		}
	}

	private static List<T> Load<T>(string path)
	{
		var text = Resources.Load<TextAsset>(path);
		return text == null ? new List<T>() : JsonConvert.DeserializeObject<List<T>>(text.text);
	}

	/// <summary>その文字数の答え</summary>
	public List<AnswerData> GetWordListByLength(int length)
	{
		return m_Answers.Where(a => a.Word.Length == length).ToList();
	}

	public string GetHint(int index)
	{
		return m_Hints[index].Hint;
	}
}
