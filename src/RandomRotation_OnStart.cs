/*
 * Randomizes chosen axes of this object's rotation once in Awake, either freely or in 90 degree
 * steps, and either replaces the rotation or adds to it. A component with no axis chosen logs an
 * error and destroys itself.
 */
using UnityEngine;

public class RandomRotation_OnStart : MonoBehaviour
{
    [SerializeField] private bool _randomize_X_Rotation = false;
    [SerializeField] private bool _randomize_Y_Rotation = false;
    [SerializeField] private bool _randomize_Z_Rotation = false;
    [Space, SerializeField] private bool _lockTo90DegreeTurns;
    [Space, SerializeField, Tooltip("Adds to current rotation rather than replacing it")] private bool _isAdditive = false;

    void Awake()
    {
        if (_randomize_X_Rotation == false && _randomize_Y_Rotation == false && _randomize_Z_Rotation == false)
        {
            Debug.LogError("Unneccisary rotation script on " + this.gameObject.name + "\nThis script has been removed");
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs, with
            // every axis keeping its current angle.
            Destroy(this.gameObject.GetComponent<RandomRotation_OnStart>());
        }

        float _x;
        float _y;
        float _z;

        if (_lockTo90DegreeTurns)
        {
            if (_randomize_X_Rotation)
            {
                // Rounds a 0 to 360 roll to the nearest quarter turn. A roll of 200 gives 2.22,
                // rounded to 2, so 180; a roll of 350 gives 3.89, rounded to 4, so 360, the same
                // facing as 0. The bands for 0 and 360 together cover 90 degrees, so all four
                // facings are equally likely.
                _x = Mathf.Round(Random.Range(0f, 360f) / 90f) * 90f;
            }
            else
            {
                _x = this.gameObject.transform.eulerAngles.x;
            }

            if (_randomize_Y_Rotation)
            {
                _y = Mathf.Round(Random.Range(0f, 360f) / 90f) * 90f;
            }
            else
            {
                _y = this.gameObject.transform.eulerAngles.y;
            }

            if (_randomize_Z_Rotation)
            {
                _z = Mathf.Round(Random.Range(0f, 360f) / 90f) * 90f;
            }
            else
            {
                _z = this.gameObject.transform.eulerAngles.z;
            }
        }
        else
        {
            if (_randomize_X_Rotation)
            {
                // Each randomized axis takes its angle from a separate Random.rotation, so the
                // axes are drawn independently.
                _x = Random.rotation.eulerAngles.x;
            }
            else
            {
                _x = this.gameObject.transform.eulerAngles.x;
            }

            if (_randomize_Y_Rotation)
            {
                _y = Random.rotation.eulerAngles.y;
            }
            else
            {
                _y = this.gameObject.transform.eulerAngles.y;
            }

            if (_randomize_Z_Rotation)
            {
                _z = Random.rotation.eulerAngles.z;
            }
            else
            {
                _z = this.gameObject.transform.eulerAngles.z;
            }
        }

        Vector3 newRotation = new Vector3(_x, _y, _z);

        if (_isAdditive == false)
        {
            this.gameObject.transform.eulerAngles = newRotation;
        }
        else
        {
            // Additive mode adds the chosen angles to the current ones; unselected axes keep their
            // current angle.
            this.gameObject.transform.eulerAngles = this.gameObject.transform.eulerAngles + new Vector3(_randomize_X_Rotation ? _x : 0f, _randomize_Y_Rotation ? _y : 0f, _randomize_Z_Rotation ? _z : 0f);
        }
        
    }
}
