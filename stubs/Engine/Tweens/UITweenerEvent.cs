// Stand-in for the NGUI-style UITweenerEvent: raised with the tween that finished.
using UnityEngine.Events;

public class UITweenerEvent : UnityEvent<UITweener> { }
