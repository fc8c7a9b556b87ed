/*
 * Restores an object's saved x and z from the key named after the object, saves them when
 * CreateYourAreaManager raises OnSaveBtnClick, and toggles its physics on OnTestBtnClick. While it
 * touches an object tagged localKaleNail, it is pushed back inside allowedBounds and out of the
 * allowedMidBounds circle.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CiviCYA : MonoBehaviour
{
    CreateYourAreaManager createAreaManager;
    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        createAreaManager = CreateYourAreaManager.Instance;
        // Only x and z are stored; y keeps the scene value.
        if (ObscuredPrefs.HasKey(gameObject.name))
        {
            Vector2 pos = ObscuredPrefs.GetVector2(gameObject.name);
            transform.position = new Vector3(pos.x, transform.position.y, pos.y);

        }
    }

    private void OnDestroy()
    {
        createAreaManager.OnSaveBtnClick -= SavePosition;
        createAreaManager.OnTestBtnClick -= OnTestMode;
    }
    private void OnDisable()
    {
        createAreaManager.OnSaveBtnClick -= SavePosition;
        createAreaManager.OnTestBtnClick -= OnTestMode;
    }
    /// <summary>
    /// Handlers are added in OnEnable, which runs after Awake has fetched the manager, and removed
    /// on disable and destroy; removing a handler that isn't attached does nothing.
    /// </summary>
    private void OnEnable()
    {
        createAreaManager.OnSaveBtnClick += SavePosition;
        createAreaManager.OnTestBtnClick += OnTestMode;
    }

    public void OnTestMode()
    {
        CapsuleCollider capsule = GetComponent<CapsuleCollider>();
        // Each test click flips both collider and kinematic state, so two clicks restore the
        // starting state.
        capsule.enabled = !capsule.enabled;
        if (rb)
        {
            rb.isKinematic = rb.isKinematic == true ? false : true;
        }
    }

    public void SavePosition()
    {
        // Objects without a Rigidbody never save their position.
        if (rb)
        {
            Vector2 pos = new Vector2(transform.position.x, transform.position.z);
            ObscuredPrefs.SetVector2(gameObject.name, pos);
        }
    }

    private void OnCollisionStay(Collision other)
    {
        if (other.gameObject.tag.Equals("localKaleNail"))
        {
            if (rb)
            {
                // x and z are clamped separately to the box of allowedBounds; y is left alone.
                if (transform.position.x > createAreaManager.allowedBounds.bounds.max.x)
                {
                    transform.position = new Vector3(createAreaManager.allowedBounds.bounds.max.x, transform.position.y, transform.position.z);
                }
                else if (transform.position.x < createAreaManager.allowedBounds.bounds.min.x)
                {
                    transform.position = new Vector3(createAreaManager.allowedBounds.bounds.min.x, transform.position.y, transform.position.z);
                }
                if (transform.position.z > createAreaManager.allowedBounds.bounds.max.z)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, createAreaManager.allowedBounds.bounds.max.z);
                }
                else if (transform.position.z < createAreaManager.allowedBounds.bounds.min.z)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, createAreaManager.allowedBounds.bounds.min.z);
                }

                Vector3 current = new Vector3(transform.position.x, 0.1f, transform.position.z);
                Vector3 diff = createAreaManager.allowedMidBounds.center - current;
                // The circle test places the object at y 0.1. With centre (0, 0.1, 0) and radius
                // 1, an object at x 0.5, z 0 moves to x 1. One exactly at the centre has no
                // direction and is placed on the centre.
                if (diff.sqrMagnitude < createAreaManager.allowedMidBounds.radius * createAreaManager.allowedMidBounds.radius)
                {
                    Vector3 direction = (current - createAreaManager.allowedMidBounds.center).normalized;
                    Vector3 outer = createAreaManager.allowedMidBounds.center + direction * createAreaManager.allowedMidBounds.radius;
                    transform.position = new Vector3(outer.x, transform.position.y, outer.z);
                }
            }
        }
    }
}
