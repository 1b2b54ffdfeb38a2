/*
 * Caches the color of the renderer's material property _Color1 at Start and plays an optional
 * acquisition sound on request.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    //MainColor
    private Color mainColor;
    private AudioSource acquireKeySound;

    // Start is called before the first frame update
    void Start()
    {
        mainColor = gameObject.GetComponent<Renderer>().material.GetColor("_Color1");
        acquireKeySound = gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the default color until Start has run.
    /// </summary>
    public Color GetKeyColor()
    {
        return mainColor;
    }

    public void PlayAcquireKeySound()
    {
        if(acquireKeySound != null)
        {
            acquireKeySound.Play();
        }
    }
}
