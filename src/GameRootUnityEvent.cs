using UnityEngine.Events;

namespace Com.Soft.Samurai.Oosouji
{
    public class GameRootUnityEvent : UnityEvent<GameRootEventDto>
    {
    }
}
