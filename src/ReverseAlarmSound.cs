using UnityEngine;

public class ReverseAlarmSound : MonoBehaviour
{
    public AudioSource alarmSource;
    public bool reverse;
    
    EngineSounds revsScript;
    // Start is called before the first frame update
    void Start()
    {
        revsScript = GetComponent<EngineSounds>();
        reverse = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The alarm sounds only while reversing and the EngineSounds on this object has revs above
        // zero.
        if (reverse && revsScript.revs > 0)
        {
            alarmSource.mute = false;
            return;
        }

        alarmSource.mute = true;
    }
}
