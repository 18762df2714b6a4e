/*
 * Keeps the object facing the perspective camera with the highest depth found at Start. Each frame
 * it can also turn 180 degrees about Y and keep only the yaw.
 */
using UnityEngine;

	public sealed class LookAtCamera : MonoBehaviour
	{
		private Transform m_MainCameraTransform;

		private Transform m_TransformCache;

		public bool flipAroundYAxis = true;

		public bool lockY;
		
		private void Start()
		{
			float num = 0f;
			Camera[] allCameras = Camera.allCameras;
			for (int i = 0; i < allCameras.Length; i++)
			{
				Camera camera = allCameras[i];
				// Orthographic cameras are skipped. The first perspective camera is taken, and any
				// later one with greater depth replaces it.
				if (!camera.isOrthoGraphic && (m_MainCameraTransform == null || camera.depth > num))
				{
					m_MainCameraTransform = camera.transform;
					num = camera.depth;
				}
			}
			m_TransformCache = transform;
		}

		private void Update()
		{
			m_TransformCache.LookAt(m_MainCameraTransform.position, Vector3.up);
			if (flipAroundYAxis)
			{
				m_TransformCache.rotation = Quaternion.Euler(0f, 180f, 0f) * m_TransformCache.rotation;
			}
			if (lockY)
			{
				m_TransformCache.rotation = Quaternion.Euler(0, m_TransformCache.rotation.eulerAngles.y, 0);
			}
		}
	}
