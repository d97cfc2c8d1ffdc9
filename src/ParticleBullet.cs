/*
 * Pins the object to its height at Awake by re-applying that y each frame, so only horizontal
 * movement takes effect.
 */
using UnityEngine;

public class ParticleBullet : MonoBehaviour {
    float yPos;
    Transform m_transform;
	
    void Awake()
    {
        m_transform = transform;
        yPos = transform.position.y;
    }

    void Update() { 
        Vector3 pos = m_transform.position;
        pos.y = yPos;
        m_transform.position = pos;
    }

    void OnParticleCollision(GameObject other) { 

    }
}
