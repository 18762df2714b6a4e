/*
 * The community robot shop screen: the showroom with the robot lists, and the model view of one
 * robot. Start hands it to RobotShopPresenter and hides it; the presenter shows it and switches
 * between the showroom and the model view.
 */
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopMainView : MonoBehaviour
    {
        public RobotShopShowroomView showroomView;
        public RobotShopModelView modelView;

        [Inject]
        internal RobotShopPresenter Presenter { private get; set; }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }

        void Start()
        {
            Presenter.SetMainView(this);
            Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
            SwitchToShowroomView();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SwitchToModelView()
        {
            showroomView.Hide();
            modelView.gameObject.SetActive(true);
        }

        public void SwitchToShowroomView()
        {
            modelView.gameObject.SetActive(false);
            showroomView.Show();
        }
    }
}
