/*
 * Starts the inherited vignette and aberration effect at intensity 1 and, after 0.5 s, tweens it
 * to 0 over 2 s.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;
using DG.Tweening;
using Frictionless;

public class MapAberration : VignetteAndChromaticAberration
{
	private void Awake()
	{
		intensity = 1f;
		DOTween.To(()=> intensity, x=> intensity = x, 0f, 2f).SetDelay(0.5f);
	}
}
