/*
 * Loads a level when the object named Angel is inside this door's trigger and the up arrow is
 * held; which scene loads depends on whether this object is named Door1, Door2 or Door3. Start
 * caches the color from the fourth material and an optional AudioSource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door : MonoBehaviour
{
    //MainColor
    private Color mainColor;
    private AudioSource doorOpeningSound;
    bool getDoor;
    bool openDoor;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(GetComponent<Renderer>().materials.Length + " for " + gameObject.name);
        // Indexes materials[3], so the renderer needs at least four materials.
        mainColor = gameObject.GetComponent<Renderer>().materials[3].GetColor("_Color1");
        doorOpeningSound = gameObject.GetComponent<AudioSource>();
    }

    private Color GetDoorColor()
    {
        return mainColor;
    }

    public void PlayDoorOpeningSound()
    {
        if(doorOpeningSound != null)
        {
            doorOpeningSound.Play();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Door!!! " + other.gameObject.name + " key " + Input.GetKeyDown(KeyCode.UpArrow));
        if (other.gameObject.name == "Angel")
        {
           
            getDoor = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {

        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Set by any collider staying in the trigger, not only Angel, and neither flag is
            // cleared in this class once set.
            openDoor = true;
            Debug.Log("opendoor");
        }

        if (other.gameObject.name == "Angel" && gameObject.name == "Door1" && getDoor && openDoor)
        {
            SceneManager.LoadScene("LD-0");
        }

        if (other.gameObject.name == "Angel" && gameObject.name == "Door2" && getDoor && openDoor)
        {
            SceneManager.LoadScene("LD-1");
        }

        if (other.gameObject.name == "Angel" && gameObject.name == "Door3" && getDoor && openDoor)
        {
            SceneManager.LoadScene("LD-2");
        }
    }
}
