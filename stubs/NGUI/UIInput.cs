// Stand-in for NGUI's UIInput: a text field; value (cut to characterLimit) shows on its label, onChange on edits, onSubmit on Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIInput : UIWidgetContainer
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) { UpdateLabel(); return; }
			mValue = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	void Start()
	{
		if (label != null && mDefaultText.Length == 0) mDefaultText = label.text;
		UpdateLabel();
	}

	public void Submit() { Run(onSubmit); }

	void UpdateLabel() { if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText; }

	void Run(List<EventDelegate> list)
	{
		var prev = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = prev; }
	}
}
