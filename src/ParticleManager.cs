/*
 * Keeps one scene-wide instance, reached through Instance, that plays a fixed set of named
 * effects. Each effect moves its single particle system to the requested point before playing or
 * emitting. Init, called from Awake, sets the instance and caches each effect's transform, so
 * every effect needs its system assigned. StopAll is registered for the environment-load event, so
 * all effects stop when a new environment starts loading.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    private static ParticleManager _instance;

    public static ParticleManager Instance
    {
        get
        {
            return _instance;
        }
    }

    [System.Serializable]
    public class Effect
    {
        int lastFrame;


        Transform transform;
        [SerializeField]
        ParticleSystem particleSystem;

        public void Init()
        {
            transform = particleSystem.transform;

        }

        public void Play(Vector3 pos)
        {

            transform.position = pos;
            particleSystem.Play();
        }

        public void Play(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
            particleSystem.Play();
        }

        /// <summary>
        /// After Stop, the object is switched off and back on, so it ends active and later Play
        /// calls still reach it.
        /// </summary>
        public void Stop() {
            particleSystem.Stop();
            particleSystem.gameObject.SetActive(false);
            particleSystem.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// The count is truncated to an integer; 2.9 emits 2 particles.
        /// </summary>
        public void Emit(Vector3 pos, float count)
        {
            transform.position = pos;
            particleSystem.Emit((int)count);
        }
    }

    void Awake()
    {
        Init();

        EventManager.onEnvironmentLoadDidStart.AddListener(StopAll);
    }

    public void StopAll() {
        blood.Stop();
        gore.Stop();
        explosion.Stop();
        spark.Stop();
        chest.Stop();
        blueSpark.Stop();
        bombExplosion.Stop();
        teleportSpark.Stop();
        heartSpark.Stop();
    }



    public Effect blood;

    public Effect spark;

    public Effect gore;

    public Effect explosion;

    public Effect chest;

    public Effect blueSpark;
	public Effect bombExplosion;

    public Effect teleportSpark;

    public Effect heartSpark;

    public void Init()
    {
       
        _instance = this;


        blood.Init();
        gore.Init();
        explosion.Init();
        spark.Init();
        chest.Init();
        blueSpark.Init();
		bombExplosion.Init ();
        teleportSpark.Init();
        heartSpark.Init();

    }
}
