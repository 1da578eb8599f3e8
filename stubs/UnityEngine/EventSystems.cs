// Stand-in for the Unity engine: the event system's data and handler interfaces. The player
// delivers pointer and drag events by calling the handlers (its `call` command with @x,y).
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

// Namespaces the scripts name in `using` and take nothing from.
namespace UnityEngine.Assertions { internal static class Empty { } }
namespace UnityEngine.iOS { internal static class Empty { } }
namespace UnityEngine.SocialPlatforms { internal static class Empty { } }
namespace UnityEngine.Networking { internal static class Empty { } }
