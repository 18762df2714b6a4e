/*
 * Shows or hides the showroom by toggling its whole game object active.
 */
namespace Mothership
{
    public class RobotShopShowroomView : UnityEngine.MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
