/*
 * One chat log entry: text or image, own or other, with its content and time.
 */
using UnityEngine;

public class TalkLineData {

	public bool IsText;
	public bool Mine;
	public string Content;
	public string Time;
}
