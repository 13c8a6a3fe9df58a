/*
 * Fills a news row's day, time and text labels from CircleNewsContentData.Convert.
 */
using UnityEngine;
using System;

using Solnelix;
using Solnelix.Models;

public class CircleNewsCellController : MonoBehaviour
{
	[SerializeField]
	UILabel	m_NewsLabel;
	[SerializeField]
	UILabel	m_DayLabel;
	[SerializeField]
	UILabel	m_TimeLabel;

	public void SetUp(Solnelix.Models.CircleModel.CircleNewsContentData newsData)
	{
		// Convert must return at least three strings, in the order day, time, news text.
		string[] str = newsData.Convert ();

		m_DayLabel.text = str[0];
		m_TimeLabel.text = str[1];
		m_NewsLabel.text = str[2];
	}
}
