/*
 * Drives the two hover pop-ups every frame. Update raycasts the cursor against one UI layer and
 * checks whether the hit object is a fast-track or community item inside its container's visible
 * area. If so, it binds the matching pop-up view and fades the previous pop-up out and the new one
 * in. The visible pop-up and its arrow follow the cursor, placed by screen quadrant. The panels
 * stay active throughout, so alpha alone shows or hides them.
 */
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopPopUpTrigger : MonoBehaviour
    {
        public float panelSideOffset = 50f;

        public UIPanel fastTrackContentPanel;
        public UIPanel fastTrackArrowPanel;
        public UISprite fastTrackBody;
        public UISprite fastTrackArrowBody;
        
        public UIPanel communityContentPanel;
        public UIPanel communityArrowPanel;
        public UISprite communityBody;
        public UISprite communityArrowBody;
        
        public RobotShopPopUpCommunityItemView communityItemView;
        public RobotShopPopUpFastTrackItemView fastTrackItemView;
        public UIPanel fastTrackContainer;
        public UIPanel communityContainer;

        PanelFade _fastTrackFadeState = new PanelFade();
        PanelFade _communityFadeState = new PanelFade();

        private Camera _mainCamera;
        private GameObject _currentObject;
        /// <summary>
        /// Which pop-up should currently be visible; it changes only when the hovered object
        /// changes.
        /// </summary>
        private HoverTarget _type = HoverTarget.NONE;
        LayerMask _uiMask;

        void Start()
        {
            _mainCamera = UICamera.mainCamera;

            fastTrackContentPanel.alpha = fastTrackArrowPanel.alpha = communityContentPanel.alpha = communityArrowPanel.alpha = 0f;

            fastTrackContentPanel.gameObject.SetActive(true);
            fastTrackArrowPanel.gameObject.SetActive(true);
            communityContentPanel.gameObject.SetActive(true);
            communityArrowPanel.gameObject.SetActive(true);
            
            // Bit mask holding only the layer named by the resolved string, so the raycast ignores
            // every other layer.
            _uiMask = 1 << LayerMask.NameToLayer(StringResolver.ResolveString(85275423));
        }

        void Update()
        {
            var mousePoint = _mainCamera.ScreenToWorldPoint(Input.mousePosition);

            Ray r = _mainCamera.ScreenPointToRay(Input.mousePosition);
            // Moving the ray start 10 units along -z lets it reach colliders lying near the
            // camera's own z; the cast then runs 100 units.
            r.origin += Vector3.back * 10f;

            GameObject hit = null;
            RaycastHit ray;
            if(Physics.Raycast(r, out ray, 100f, _uiMask))
            {
                hit = ray.collider.gameObject;
            }

            // Binding and fade changes run only when the hovered object changes, not on every
            // frame.
            if (hit != _currentObject)
            {
                HoverTarget type = HoverTarget.NONE;

                if (hit != null)
                {
                    var fti = hit.GetComponent<RobotShopFastTrackItemView>();
                    if (fti != null)
                    {
                        if (IsInBounds(fastTrackContainer, mousePoint))
                        {
                            type = HoverTarget.FASTTRACK;
                            fastTrackItemView.Bind(fti.GetFastTrackItem());
                        }
                    }

                    // Community is checked after fast-track, so an object carrying both views ends
                    // up as COMMUNITY.
                    var ci = hit.GetComponent<RobotShopCommunityItemView>();
                    if(ci != null)
                    {
                        if (IsInBounds(communityContainer, mousePoint))
                        {
                            type = HoverTarget.COMMUNITY;
                            communityItemView.Bind(ci.GetTarget());
                        }
                    }
                }


                // Switching straight from one pop-up to the other fades both at once: the old one
                // toward 0 and the new one toward 1.
                if (type != _type)
                {
                    if (_type == HoverTarget.COMMUNITY)
                        _communityFadeState.FadeTo(0f);
                    else if (_type == HoverTarget.FASTTRACK)
                        _fastTrackFadeState.FadeTo(0f);

                    if (type == HoverTarget.COMMUNITY)
                        _communityFadeState.FadeTo(1f);
                    else if (type == HoverTarget.FASTTRACK)
                        _fastTrackFadeState.FadeTo(1f);

                    _type = type;
                }

                _currentObject = hit;
            }

            // Only the current pop-up follows the cursor; one that is fading out stays where it
            // was last placed.
            if (_type == HoverTarget.COMMUNITY)
                UpdateVisualState(communityContentPanel, communityArrowPanel, communityBody, communityArrowBody);
            else if (_type == HoverTarget.FASTTRACK)
                UpdateVisualState(fastTrackContentPanel, fastTrackArrowPanel, fastTrackBody, fastTrackArrowBody);

            UpdateAlpha(communityContentPanel, communityArrowPanel, _communityFadeState);
            UpdateAlpha(fastTrackContentPanel, fastTrackArrowPanel, _fastTrackFadeState);
        }

        bool IsInBounds(UIPanel panel, Vector3 mousePoint)
        {
            return panel.IsVisible(mousePoint);
        }

        void UpdateAlpha(UIPanel panel, UIPanel arrow, PanelFade fadeState)
        {
            if (fadeState.isFading)
            {
                float currentAlpha = panel.alpha;
                // Alpha moves at 3 per second. At 60 fps each frame adds 0.05, so a full fade
                // takes about 20 frames.
                var nextAlpha = Mathf.MoveTowards(currentAlpha, fadeState.targetAlpha, Time.deltaTime * 3f);
                arrow.alpha = panel.alpha = nextAlpha;

                // Fading stops once a frame's step is 0.01 or less, and the panels then snap to
                // the target. Above 300 fps the first step is already that small, so the fade is
                // instant.
                fadeState.isFading = 0.01f < Mathf.Abs(nextAlpha - currentAlpha);

                if (fadeState.isFading == false)
                    arrow.alpha = panel.alpha = fadeState.targetAlpha;
            }
        }

        void UpdateVisualState(UIPanel panel, UIPanel arrow, UISprite body, UISprite arrowBody)
        {
            // Converts the cursor to coordinates centred on the screen, using integer halves of
            // the screen size and the arrow's own z. At 1920x1080 with the cursor at (400, 900),
            // uiPoint is (-560, 360), isRight is true and isBottom is false. With a 40-high arrow,
            // the arrow sits at (-560, 340) unrotated and the panel at (-610, 320).
            var uiPoint = new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2, arrow.transform.localPosition.z);
            var isRight = Input.mousePosition.x <= Screen.width / 2;
            var isBottom = Input.mousePosition.y <= Screen.height / 2;

            var arrowPoint = uiPoint;

            if (isBottom == true)
                arrowPoint.y += arrowBody.height * 0.5f;
            else
                arrowPoint.y -= arrowBody.height * 0.5f;

            arrow.transform.localPosition = arrowPoint;

            // Exactly one of the four checks matches. In the lower half the arrow is turned 180
            // degrees and the panel is raised by body plus arrow height. When isRight is false,
            // the panel moves left by its width less panelSideOffset.
            if (isRight == true && isBottom == false)
            {
                arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
                panel.transform.localPosition = uiPoint + new Vector3(-panelSideOffset, -arrowBody.height, 0);
            }
            if (isRight == false && isBottom == false)
            {
                arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
                panel.transform.localPosition = uiPoint + new Vector3(panelSideOffset - body.width, -arrowBody.height, 0);
            }

            if (isRight == true && isBottom == true)
            {
                arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
                panel.transform.localPosition = uiPoint + new Vector3(-panelSideOffset, (body.height + arrowBody.height), 0);
            }

            if (isRight == false && isBottom == true)
            {
                arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
                panel.transform.localPosition = uiPoint + new Vector3(panelSideOffset - body.width, (body.height + arrowBody.height), 0);
            }
        }

        private enum HoverTarget
        {
            NONE,
            FASTTRACK,
            COMMUNITY,
        }

        private sealed class PanelFade
        {
            public float targetAlpha;
            public bool isFading;

            public void FadeTo(float targetAlpha)
            {
                this.targetAlpha = (targetAlpha);
                isFading = (true);
            }
        }
    }
}
