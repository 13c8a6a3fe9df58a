// Stand-in for SmartBeat.SmartBeatBehaviour (SmartBeat crash-reporting SDK): the service object the game registers; no crash reports are sent.
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour
	{
	}
}
