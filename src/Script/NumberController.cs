/*
 * Draws an integer as a row of per-digit NGUI sprites, with an optional unit sprite after them.
 * SetNumber builds the sprite pool on its first call and kills any running alpha tweens. It then
 * works out how many leading slots are spare and passes the digit string to ApplyText. ApplyText
 * names, sizes and positions each sprite, then plays the attached Animation if there is one.
 * Digits are right-aligned in the pool, so spare slots sit at the front. ScaleEnded fades
 * everything out over HideTime.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class NumberController : MonoBehaviour {
	[SerializeField]
	GameObject _prefab;
	[SerializeField]
	GameObject _parent;
	[SerializeField]
	string _prefix;
	[SerializeField]
	string _unitSpriteName;

	[SerializeField]
	UIWidget[] _relativeObject;

	[SerializeField]
	float _cellWidth;
	[SerializeField]
	UIGrid _grid;

	/// <summary>
	/// One sprite per digit slot, left to right. It stays null until Init runs, which is how
	/// SetNumber detects its first call.
	/// </summary>
	List<UISprite> _children;
	UISprite _unit;

	/// <summary>
	/// When false, spare leading slots show zeros instead of being hidden; for example 37 in a
	/// four-slot pool reads 0037.
	/// </summary>
	public bool HideInactive = true;
	public float HideTime;
	/// <summary>
	/// A positive MaxLength pre-builds a fixed pool that never grows; zero lets SetNumber add slots
	/// as longer numbers arrive.
	/// </summary>
	public int MaxLength;
	public float scaleImage;

	Animation _anim;
	/// <summary>
	/// Pool sprites start inactive. Their size is the native sprite size from MakePixelPerfect
	/// times scaleImage, truncated to int.
	/// </summary>
	void Init()
	{
		_children = new List<UISprite>();
		_anim = GetComponent<Animation>();
		if(MaxLength > 0){
			for(int i = 0; i < MaxLength; ++i)
			{
				GameObject obj = NGUITools.AddChild(_parent, _prefab);	
				obj.SetActive(false);
				UISprite spr = obj.GetComponent<UISprite>();
				spr.MakePixelPerfect();
				spr.height = (int)(spr.height * scaleImage);
				spr.width  = (int)(spr.width * scaleImage);
				_children.Add(spr);
			}
		}

		if(_unitSpriteName != null && _unitSpriteName.Length > 0)
		{
			GameObject obj = NGUITools.AddChild(_parent, _prefab);
			obj.SetActive(false);
			_unit = obj.GetComponent<UISprite>();
			_unit.spriteName = _unitSpriteName;
			_unit.MakePixelPerfect();
		}
	}

	public void SetNumber(int number)
	{
		if (null == _children) {
			Init();	
		}

		for(int i = 0; i < _children.Count; ++i)
		{
			// Stops fades started by ScaleEnded so a new number is not faded out while it is
			// shown.
			HOTween.Kill(_children[i]);
		}
		if(_unit!=null)
		{
			HOTween.Kill(_unit);
		}

		string str = number.ToString();
		int startIndex = 0;
		// If a fixed pool is shorter than the number, no slots are added, and ApplyText draws only
		// the first _children.Count digits.
		if(str.Length>_children.Count)
		{
			if(MaxLength == 0)
			{
				int cntNextend = str.Length - _children.Count;
				for(int i = 0; i < cntNextend; ++i)
				{
					// New slots are parented to this object rather than _parent, and they stay in
					// the pool for later calls.
					GameObject obj = NGUITools.AddChild(this.gameObject, _prefab);
					UISprite spr = obj.GetComponent<UISprite>();
					spr.MakePixelPerfect();
					spr.height = (int)(spr.height * scaleImage);
					spr.width  = (int)(spr.width * scaleImage);
					_children.Add(spr);
				}
			}
		}
		else if(str.Length < _children.Count)
		{
			// Example: a pool of 4 and the number 37 give startIndex 2, so the digits land in
			// slots 2 and 3.
			int numToprevent = _children.Count - str.Length;
			startIndex = numToprevent;
			if(HideInactive)
			{
				for(int i = 0; i < numToprevent; ++i)
				{
					_children[i].gameObject.SetActive(false);
				}
			}
		}

		if(_relativeObject!=null && _relativeObject.Length > 0)
		{
			foreach(var item in _relativeObject)
			{
				HOTween.Kill(item);
				item.gameObject.SetActive(true);
				item.alpha = 1;
			}
		}

		ApplyText(str, startIndex);
	}

	public void SetColor(Color color)
	{
		for (int i = 0; i < _children.Count; ++i) {
			_children[i].color = color;
		}
	}

	void ApplyText(string text,int startIndex)
	{
		int j = 0;
		int cellLength = 0;
		// j walks the string from its first character while i walks the pool from startIndex, so
		// the last digit lands in the last slot. cellLength sums the scaled widths for centring
		// below.
		for(int i = startIndex; i < _children.Count; ++i)
		{
			_children[i].gameObject.SetActive(true);
			_children[i].alpha = 1;
			_children[i].spriteName = _prefix + text[j];
			_children[i].MakePixelPerfect();
			_children[i].height = (int)(_children[i].height * scaleImage);
			_children[i].width  = (int)(_children[i].width * scaleImage);
			cellLength+=_children[i].width;
			++j;
		}

		// Padding slots get the zero sprite. Resetting startIndex makes the positioning loop below
		// include them too.
		if(!HideInactive)
		{
			for(int i = 0; i < startIndex; ++i)
			{
				_children[i].gameObject.SetActive(true);
				_children[i].alpha = 1;
				_children[i].spriteName = _prefix + "0";
				_children[i].MakePixelPerfect();
				_children[i].height = (int)(_children[i].height * scaleImage);
				_children[i].width  = (int)(_children[i].width * scaleImage);
				cellLength+=_children[i].width;
			}
			startIndex = 0;
		}

		if(_unit!=null)
		{
			_unit.gameObject.SetActive(true);
			cellLength+=_unit.width;
		}

		// A positive _cellWidth hands layout to the UIGrid with fixed spacing; otherwise each
		// sprite is placed by its own width.
		if(_cellWidth > 0)
		{
			_grid.cellWidth = _cellWidth;
			_grid.Reposition();
		}
		else
		{
			// Each sprite is set at x, then x advances by half its width plus half the next one's
			// width. Example: two digits 20 wide give cellLength 40, x starts at -20 and the
			// second sprite lands at 0. The unit takes the final x.
			int x = -cellLength/2;
			for(int i = startIndex; i < _children.Count; ++i)
			{
				Vector3 pos = _children[i].transform.localPosition;
				pos.x = x;
				_children[i].transform.localPosition = pos;
				
				if(i+1 < _children.Count)
				{
					x += (_children[i].width/2 + _children[i+1].width/2);
				}
				else if(_unit!=null)
				{
					x += (_children[i].width/2 + _unit.width/2);
				}
			}
			
			if(_unit!=null)
			{
				_unit.alpha = 1;
				Vector3 pos = _unit.transform.localPosition;
				pos.x = x;
				_unit.transform.localPosition = pos;
			}
		}

		if(_anim!=null)
		{
			_anim.Play();
		}
	}

	void ScaleEnded()
	{
		// A zero HideTime leaves everything visible.
		if(HideTime.Equals(0) == true)
			return;

		if (null == _children) {
			return;	
		}

		for(int i = 0; i < _children.Count; ++i)
		{
			HOTween.To(_children[i], HideTime, new TweenParms().Prop("alpha",0));
		}
		
		if(_unit!=null)
		{
			HOTween.To(_unit, HideTime, new TweenParms().Prop("alpha",0));
		}
		if(_relativeObject!=null && _relativeObject.Length > 0)
		{
			foreach(var item in _relativeObject)
			{
				// Related widgets are deactivated once their fade completes; SetNumber reactivates
				// them.
				HOTween.To(item, HideTime, new TweenParms().Prop("alpha", 0)
				           .OnComplete(()=>{item.gameObject.SetActive(false);})
				);
			}
		}
	}

	[ContextMenu("test")]
	void Test()
	{
		SetNumber(10);
	}
}
