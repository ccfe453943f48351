/*
 * Static effect toggles, applied to the main camera's ambient occlusion and lens aberration
 * components when present; MapManager calls UpdateCamera after each map load.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class GraphicsManager
{
	public static bool AmbientOcclusion = true;
	public static bool Vignetting = true;

	public static void UpdateCamera()
	{
		AmbientOcclusion cameraAO = Camera.main.GetComponent<AmbientOcclusion>();
		LensAberrations cameraLN = Camera.main.GetComponent<LensAberrations>();
		if (cameraAO)
		{
			cameraAO.enabled = AmbientOcclusion;
		}
		if (cameraLN)
		{
			cameraLN.enabled = Vignetting;
		}
	}
}
