using UnityEngine;

public class RandomColor : MonoBehaviour
{
    public Color[] colors;
    public float changeTime = 3f; //seconds between changes of colour

    public delegate void UpdateChangeInColors();
    public event UpdateChangeInColors updateChangeInColors;

    private Renderer rend;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= changeTime)
        {
            timer = 0;
            rend.material.SetColor("_Color1", colors[Random.Range(0, colors.Length)]);
            updateChangeInColors?.Invoke();
        }
    }
}
