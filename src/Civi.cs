/*
 * Places an object at startup. If the CreateYourArea layout is in use and a spot is saved under
 * its object name, it takes that spot, mirrored through the origin with a 0.016 z shift when not
 * tagged localKaleNail. Otherwise it shifts by up to radius on x and z, and height gets up to
 * 0.037 of jitter in every case.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class Civi : MonoBehaviour
{
    public float radius = 0.3f;

    private void Awake()
    {
        if (ObscuredPrefs.GetString("CurrentUsedArea").Equals("CreateYourArea")
            && ObscuredPrefs.HasKey(gameObject.name))
        {
            Vector2 pos = ObscuredPrefs.GetVector2(gameObject.name);
            if (gameObject.tag.Equals("localKaleNail"))
            {
                transform.position = new Vector3(pos.x, transform.position.y + Random.Range(-0.037f, 0.037f), pos.y);
            }
            else
            {
                transform.position = new Vector3(-pos.x, transform.position.y + Random.Range(-0.037f, 0.037f), -pos.y - 0.016f);
            }
        }
        else
        {
            transform.position += new Vector3(Random.Range(-radius, radius), Random.Range(-0.037f, 0.037f), Random.Range(-radius, radius));
        }
    }

    /// <summary>
    /// Draws the scatter radius in the editor, though the actual offset spans a square of that
    /// half-width.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
