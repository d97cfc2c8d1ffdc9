/*
 * Spins its transform around axis each frame by speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
  public Vector3 axis = Vector3.forward;
  public float speed = 50f;
  private Transform m_transform;

  private void Start()
  {
    m_transform = transform;
  }

  private void Update()
  {
    m_transform.Rotate(axis, Time.deltaTime * speed);
  }
}
