/// <summary>
/// Orbits Unity's main camera around a target point, storing the pose as yaw, pitch and distance
/// and rebuilding position and look direction in UpdateCamera. Every public entry point changes one
/// of these values and then calls UpdateCamera, which keeps the distance inside limits from the
/// preview view, a capsule-shaped space and physics raycasts. FitBoundsToView projects a bounding
/// box through the current camera and lengthens or shortens the distance so the box fits the
/// viewport. A screen-change listener registered after injection starts a per-frame auto-rotation
/// on the Garage and RobotShop screens and pauses it on others; user rotate and zoom pause it.
/// </summary>
internal sealed class CameraOrbitController : ComponentBase2
{
    /// <summary>
    /// Distance from target to camera in world units; UpdateCamera clamps it on every refresh.
    /// </summary>
    private float distance = 8f;

    public CameraPreviewView previewView;

    /// <summary>
    /// Yaw and pitch are in degrees; yaw is wrapped to 0–360 after each change.
    /// </summary>
    private float yaw = 45f;

    private float pitch = 30f;

    private UnityEngine.Vector3 target = UnityEngine.Vector3.zero;

    private UnityEngine.Vector3[] boundsCorners;

    private UnityEngine.Vector3 boundsCenter;

    /// <summary>
    /// Null until the first screen change to Garage or RobotShop creates it.
    /// </summary>
    private Svelto.Tasks.TaskRoutine autoRotateTask;

    private GuiScreenController guiScreenState;

    [Svelto.IoC.Inject]
    internal GuiScreenController GuiScreenState { private get { return this.guiScreenState; } set { this.guiScreenState = value; } }

    public void OnDependenciesInjected()
    {
        this.GuiScreenState.AddScreenChangedListener(new System.Action(() =>
        {
            // The task is created once and then only paused or resumed as the screen changes.
            if (this.autoRotateTask != null)
            {
                if (this.GuiScreenState.GetCurrentScreen() == GuiScreens.Garage || this.GuiScreenState.GetCurrentScreen() == GuiScreens.RobotShop)
                {
                    this.autoRotateTask.Resume();
                }
                else
                {
                    this.autoRotateTask.Pause();
                }
            }
            else if (this.GuiScreenState.GetCurrentScreen() == GuiScreens.Garage || this.GuiScreenState.GetCurrentScreen() == GuiScreens.RobotShop)
            {
                this.autoRotateTask = TaskRunner.Instance.CreateTask().Start(this.AutoRotate(), true);
            }
        }));
    }

    /// <summary>
    /// Both bounds entries are opposite box corners, and the eight corners are built by mixing
    /// their components. The new distance is only stored, not applied; the next UpdateCamera moves
    /// the camera. With keepDistance true, the stored corners and center are left as they were.
    /// </summary>
    public void FitBoundsToView(UnityEngine.Vector3[] bounds, UnityEngine.Vector3 center, bool keepDistance)
    {
        if (!keepDistance)
        {
            int i;
            UnityEngine.Vector3[] viewportPoints;
            float minScale, maxScale, maxDistance, minOverflowX, minOverflowY, maxOverflowX, maxOverflowY, minSpanX, minSpanY, minScaleX, minScaleY, maxSpanX, maxSpanY, maxScaleX, maxScaleY, maxDepth, maxDepthDelta, minDepth, minDepthDelta;
            UnityEngine.Vector3 viewportMax;
            // Min starts at float.MaxValue and max at zero, so the max only tracks values above
            // zero.
            UnityEngine.Vector3 viewportMin = new UnityEngine.Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            viewportMax = UnityEngine.Vector3.zero;
            this.boundsCorners = new UnityEngine.Vector3[8];
            this.boundsCorners[0] = bounds[0];
            this.boundsCorners[1] = bounds[1];
            this.boundsCorners[2] = new UnityEngine.Vector3(bounds[0].x, bounds[0].y, bounds[1].z);
            this.boundsCorners[3] = new UnityEngine.Vector3(bounds[0].x, bounds[1].y, bounds[0].z);
            this.boundsCorners[4] = new UnityEngine.Vector3(bounds[1].x, bounds[0].y, bounds[0].z);
            this.boundsCorners[5] = new UnityEngine.Vector3(bounds[0].x, bounds[1].y, bounds[1].z);
            this.boundsCorners[6] = new UnityEngine.Vector3(bounds[1].x, bounds[0].y, bounds[1].z);
            this.boundsCorners[7] = new UnityEngine.Vector3(bounds[1].x, bounds[1].y, bounds[0].z);
            this.boundsCenter = center;
            viewportPoints = new UnityEngine.Vector3[8];
            for (i = 0; i < viewportPoints.Length; i++)
            {
                // Viewport x and y run 0–1 across the screen, and z is the depth in world units in
                // front of the camera.
                viewportPoints[i] = UnityEngine.Camera.main.WorldToViewportPoint(this.boundsCorners[i]);
                if (viewportPoints[i].x < viewportMin.x)
                {
                    viewportMin.x = viewportPoints[i].x;
                }

                if (viewportPoints[i].y < viewportMin.y)
                {
                    viewportMin.y = viewportPoints[i].y;
                }

                if (viewportPoints[i].z < viewportMin.z)
                {
                    viewportMin.z = viewportPoints[i].z;
                }

                if (viewportPoints[i].x > viewportMax.x)
                {
                    viewportMax.x = viewportPoints[i].x;
                }

                if (viewportPoints[i].y > viewportMax.y)
                {
                    viewportMax.y = viewportPoints[i].y;
                }

                if (viewportPoints[i].z > viewportMax.z)
                {
                    viewportMax.z = viewportPoints[i].z;
                }
            }

            maxDistance = this.GetMaxDistance();
            minScale = 1f;
            maxScale = 1f;
            // For each axis, scale is (overflow + 0.5) / 0.5, the half-screen stretched to reach
            // the overflowing point. Example: viewportMin.x = -0.2 gives overflow 0.2, span 0.7,
            // scale 1.4. An axis still inside 0–1 gives a scale of at most zero, so the Max picks
            // the overflowing axis.
            if (viewportMin.x < 0f || viewportMin.x > 1f || viewportMin.y < 0f || viewportMin.y > 1f)
            {
                if (viewportMin.x < 0f)
                {
                    minOverflowX = UnityEngine.Mathf.Abs(viewportMin.x);
                }
                else
                {
                    minOverflowX = viewportMin.x - 1f;
                }

                if (viewportMin.y < 0f)
                {
                    minOverflowY = UnityEngine.Mathf.Abs(viewportMin.y);
                }
                else
                {
                    minOverflowY = viewportMin.y - 1f;
                }

                minSpanX = minOverflowX + 0.5f;
                minSpanY = minOverflowY + 0.5f;
                minScaleX = minSpanX / 0.5f;
                minScaleY = minSpanY / 0.5f;
                minScale = UnityEngine.Mathf.Max(minScaleX, minScaleY);
            }

            if (viewportMax.x < 0f || viewportMax.x > 1f || viewportMax.y < 0f || viewportMax.y > 1f)
            {
                if (viewportMax.x < 0f)
                {
                    maxOverflowX = UnityEngine.Mathf.Abs(viewportMax.x);
                }
                else
                {
                    maxOverflowX = viewportMax.x - 1f;
                }

                if (viewportMax.y < 0f)
                {
                    maxOverflowY = UnityEngine.Mathf.Abs(viewportMax.y);
                }
                else
                {
                    maxOverflowY = viewportMax.y - 1f;
                }

                maxSpanX = maxOverflowX + 0.5f;
                maxSpanY = maxOverflowY + 0.5f;
                maxScaleX = maxSpanX / 0.5f;
                maxScaleY = maxSpanY / 0.5f;
                maxScale = UnityEngine.Mathf.Max(maxScaleX, maxScaleY);
            }

            // The side needing more scale wins. The distance grows by depth × (scale − 1); for
            // depth 10 and scale 1.4 that adds 4.
            if (maxScale > minScale)
            {
                maxDepth = viewportMax.z;
                maxDepthDelta = (viewportMax.z * maxScale) - maxDepth;
                this.distance += maxDepthDelta;
            }
            else
            {
                minDepth = viewportMin.z;
                minDepthDelta = (viewportMin.z * minScale) - minDepth;
                this.distance += minDepthDelta;
            }

            if (this.distance > maxDistance)
            {
                this.distance = maxDistance;
            }
        }

        // Resumes auto-rotation only if it exists and the screen is one of the two orbit screens.
        if (this.autoRotateTask != null)
        {
            if (this.GuiScreenState.GetCurrentScreen() == GuiScreens.Garage || this.GuiScreenState.GetCurrentScreen() == GuiScreens.RobotShop)
            {
                this.autoRotateTask.Resume();
            }
        }
    }

    public void SetTarget(UnityEngine.Vector3 newTarget)
    {
        this.target = newTarget;
        this.ClampDistance();
        this.UpdateCamera();
    }

    public void SetPreviewView(CameraPreviewView view)
    {
        this.previewView = view;
        this.ClampDistance();
        this.UpdateCamera();
    }

    /// <summary>
    /// Applies only when below the minimum, moving the distance a quarter of the way from
    /// distanceMin toward capsuleRadius. Example: min 2, radius 10 gives 4.
    /// </summary>
    private void ClampDistance()
    {
        if (this.distance < this.previewView.distanceMin)
        {
            this.distance = this.previewView.distanceMin + ((this.previewView.capsuleRadius - this.previewView.distanceMin) * 0.25f);
        }
    }

    /// <summary>
    /// Pitch moves toward pitchMax for negative delta.y and toward pitchMin otherwise. MoveTowards
    /// never overshoots, so a pitch starting inside the range stays inside. Both axes scale with
    /// frame time and rotationSpeed.
    /// </summary>
    public void Rotate(UnityEngine.Vector2 delta)
    {
        CameraOrbitController self = this;
        float currentPitch = this.pitch;
        float targetPitch;
        if (delta.y < 0f)
        {
            targetPitch = this.previewView.pitchMax;
        }
        else
        {
            targetPitch = this.previewView.pitchMin;
        }

        self.pitch = UnityEngine.Mathf.MoveTowards(currentPitch, targetPitch, UnityEngine.Mathf.Abs(delta.y) * UnityEngine.Time.deltaTime * this.previewView.rotationSpeed);
        this.yaw += delta.x * UnityEngine.Time.deltaTime * this.previewView.rotationSpeed;
        while (360f < this.yaw)
        {
            this.yaw -= 360f;
        }

        while (this.yaw < 0f)
        {
            this.yaw += 360f;
        }

        this.autoRotateTask.Pause();
        this.UpdateCamera();
    }

    /// <summary>
    /// Only the sign of delta matters: negative zooms out toward the maximum distance, anything
    /// else zooms in toward the minimum. Each call moves a fixed zoomSpeed × deltaTime.
    /// </summary>
    public void Zoom(float delta)
    {
        float maxDistance = this.GetMaxDistance();
        this.autoRotateTask.Pause();
        CameraOrbitController self = this;
        float currentDistance = this.distance;
        float targetDistance;
        if (delta < 0f)
        {
            targetDistance = maxDistance;
        }
        else
        {
            targetDistance = this.previewView.GetDistanceMin();
        }

        self.distance = UnityEngine.Mathf.MoveTowards(currentDistance, targetDistance, UnityEngine.Time.deltaTime * this.previewView.zoomSpeed);
        this.UpdateCamera();
    }

    public void Refresh()
    {
        this.UpdateCamera();
    }

    private void UpdateCamera()
    {
        // Tilting forward by -pitch about X raises it for positive pitch, so the camera sits above
        // the target and looks down, and yaw then swings it around the vertical axis.
        UnityEngine.Vector3 direction = UnityEngine.Vector3.forward;
        direction = UnityEngine.Quaternion.AngleAxis(-this.pitch, UnityEngine.Vector3.right) * direction;
        direction = UnityEngine.Quaternion.AngleAxis(this.yaw, UnityEngine.Vector3.up) * direction;
        direction.Normalize();
        float maxDistance, minDistance;
        // Once bounds are fitted, the target's height snaps to the bounds center. A center exactly
        // at the origin counts as not set.
        if (this.boundsCenter != UnityEngine.Vector3.zero && this.target.y != this.boundsCenter.y)
        {
            float centerY = this.boundsCenter.y;
            this.target = (UnityEngine.Vector3.right * this.target.x) + (UnityEngine.Vector3.up * centerY) + (UnityEngine.Vector3.forward * this.target.z);
        }

        maxDistance = this.GetMaxDistance();
        UnityEngine.RaycastHit hit;
        // Casts from the target toward the camera side, so an obstacle on the first mask pulls the
        // camera in front of it.
        if (UnityEngine.Physics.Raycast(this.target, direction, out hit, maxDistance, 1))
        {
            maxDistance = UnityEngine.Mathf.Min(maxDistance, hit.distance);
        }

        minDistance = this.previewView.GetDistanceMin();
        // Casts back from the farthest allowed point toward the target against a different mask. A
        // hit lies maxDistance − hit.distance from the target, and the minimum becomes 0.5 beyond
        // that surface.
        if (UnityEngine.Physics.Raycast(this.target + (maxDistance * direction), -direction, out hit, maxDistance, 1024))
        {
            minDistance = UnityEngine.Mathf.Max(minDistance, 0.5f + maxDistance - hit.distance);
        }

        // The maximum is applied last, so it wins when the two limits cross.
        this.distance = UnityEngine.Mathf.Max(minDistance, this.distance);
        this.distance = UnityEngine.Mathf.Min(maxDistance, this.distance);
        UnityEngine.Camera.main.transform.position = (this.distance * direction) + this.target;
        UnityEngine.Camera.main.transform.LookAt(this.target);
    }

    /// <summary>
    /// Caps distance by a capsule around the target. The height is cut short by any ceiling hit
    /// straight above. When height ≥ radius, the result is radius / cos(pitch), capped at height;
    /// radius 5 at pitch 60° gives 10, capped to 8 if height is 8. Otherwise it runs linearly from
    /// radius at pitchMin to height at pitchMax; radius 6, height 4, pitch range 0–60, pitch 30
    /// gives 5.
    /// </summary>
    private float GetMaxDistance()
    {
        float height;
        float radius = this.previewView.GetCapsuleRadius();
        height = this.previewView.GetCapsuleHeight();
        float result, heightDeficit, slope;
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(this.target, UnityEngine.Vector3.up, out hit, height, 1))
        {
            height = UnityEngine.Mathf.Min(height, hit.distance);
        }

        if (height >= radius)
        {
            result = UnityEngine.Mathf.Min(radius / UnityEngine.Mathf.Cos(this.pitch * 0.017453292f), height);
        }
        else
        {
            heightDeficit = radius - height;
            slope = heightDeficit / (this.previewView.pitchMax - this.previewView.pitchMin);
            result = radius - ((this.pitch - this.previewView.pitchMin) * slope);
        }

        return result;
    }

    /// <summary>
    /// Runs with no end, one step per frame via yield return null. The task's Pause and Resume
    /// decide when it advances.
    /// </summary>
    private System.Collections.IEnumerator AutoRotate()
    {
        while (true)
        {
            this.yaw += UnityEngine.Time.deltaTime * this.previewView.rotationSpeed;
            while (360f < this.yaw)
            {
                this.yaw -= 360f;
            }

            while (this.yaw < 0f)
            {
                this.yaw += 360f;
            }

            this.UpdateCamera();
            yield return null;
        }
    }
}
