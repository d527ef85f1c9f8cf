// Stand-in for Unity's UI package (UnityEngine.UI): a button's interactable state; clicks come
// from the host.
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
