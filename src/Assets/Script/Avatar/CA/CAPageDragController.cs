/*
 * Turns a tap on this object into a call to the drag-finished callback of the scroll view its
 * required UIDragScrollView points to.
 */
using UnityEngine;

namespace ZendeTra
{
	[RequireComponent(typeof(UIDragScrollView))]
	public class CAPageDragController : MonoBehaviour
	{
		private UIDragScrollView _uiDragScrollView;
		public UIDragScrollView UiDragScrollView
		{
			get { return _uiDragScrollView ? _uiDragScrollView : _uiDragScrollView = GetComponent<UIDragScrollView>(); }
		}

		void OnClick()
		{
			UiDragScrollView.scrollView.onDragFinished();
		}
	}
}
