/*
 * Fades the camera background from its current color to the target over _animationTime. It then
 * sets the target exactly, because the last lerp step stops short of 1.
 */
using UnityEngine;
using System.Collections;

public class ChangeCameraBGColor : MonoBehaviour {
    public Camera _camera;
    public float _animationTime = 0.5f;
    
    public void ChangeToColor(Color toColor) {
        StartCoroutine(ChangeColorEnumerator(toColor));
    }

    IEnumerator ChangeColorEnumerator(Color color) {
        var startColor = _camera.backgroundColor;

        float timer = 0;
        while (timer < _animationTime) {
            _camera.backgroundColor = Color.Lerp(startColor, color, timer / _animationTime);
            timer += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        _camera.backgroundColor = color;
    }
}
