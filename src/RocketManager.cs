/*
 * Keeps fixed pools of rockets and bombs that Init builds once, and hands out the first idle item
 * whenever a rocket is spawned or a bomb is dropped. If Init has not run, the pools are empty and
 * spawn, drop and tuning calls do nothing. The tuning setters rewrite every pooled rocket from one
 * slider value. The game-over paths cancel pending Invoke calls and zero activeRockets, and the
 * blow-up routine explodes active rockets one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketManager : MonoBehaviour
{
  public Rocket prefab;
  public Bomb bombPrefab;
  public int activeRockets { get; set; }
  public bool loaded { get; private set; }

  public List<Vector3> queue = new List<Vector3>(5);
  public float lifeTime = 5f;
  public List<Rocket> pool = new List<Rocket>(20);
  public List<Bomb> bombs = new List<Bomb>(5);

  private Coroutine dropBombsRoutine;

  public void BlowUpVisibleRockets()
  {
    // Stops every coroutine on this component, including a running bomb drop or an earlier
    // blow-up, so only one explosion sequence runs at a time.
    StopAllCoroutines();
    StartCoroutine(blowUpVisibleRockets());
  }

  public int GetActiveRocketsCount()
  {
    // Counts by scanning the pool. The result does not depend on the activeRockets property.
    int count = 0;

    for (int i = 0; i < pool.Count; i++)
    {
      if (pool[i].isActive)
      {
        count++;
      }
    }

    return count;
  }

  public void DeactivateInvisibleRockets()
  {
    for (int i = 0; i < pool.Count; i++)
    {
      Rocket r = pool[i];
      if (r.isActive)
      {
        // Only active rockets whose bounds fall outside the camera view are reset. Visible ones
        // keep flying.
        if (!Game.Camera.IsVisible(r.bounds))
        {
          r.reset();
        }
      }
    }
  }

  public void DeactivateAllRockets()
  {
    for (int i = 0; i < pool.Count; i++)
    {
      Rocket r = pool[i];
      if (r.isActive)
      {
        r.reset();
      }
    }
  }

  IEnumerator blowUpVisibleRockets()
  {
    OnGameOver();

    for (int i = 0; i < pool.Count; i++)
    {
      Rocket r = pool[i];

      // Drag is raised on every pooled rocket, active or not, before the explode check.
      r.currentDrag = r.drag + 10f;

      if (r.isActive)
      {
        r.Explode();
        // With a 0.05 s gap between explosions, 10 active rockets take about 0.5 s to clear.
        yield return new WaitForSeconds(0.05f);
      }
    }
  }

  public void Init()
  {
    // The loaded guard keeps repeated calls from duplicating the pools or adding a second
    // game-over listener.
    if (loaded)
      return;

    int rocketsPoolSize = 50;
    for (int i = 0; i < rocketsPoolSize; i++)
    {
      Rocket r = Instantiate(prefab);
      // Rockets are parented under this manager. Bombs are left unparented.
      r.transform.SetParent(transform);
      r.Init();
      r.gameObject.SetActive(false);

      pool.Add(r);
    }

    int bombsPoolSize = 10;
    for (int i = 0; i < bombsPoolSize; i++)
    {
      Bomb bomb = Instantiate(bombPrefab);
      bomb.Init();
      bombs.Add(bomb);
    }

    loaded = true;

    EventManager.onGameOver.AddListener(OnGameOver);
  }

  public void DropBomb(Vector3 point)
  {
    for (int i = 0; i < bombs.Count; i++)
    {
      Bomb b = bombs[i];
      // Takes the first idle bomb. When all 10 are active, the call does nothing.
      if (!b.isActive)
      {
        b.Drop(point);
        break;
      }
    }
  }

  public void DropBombOnPlayer()
  {
    // Targets a point 10 units ahead of the player along its forward direction.
    Game.RocketManager.DropBomb(Game.Player.cachedTransform.position + Game.Player.cachedTransform.forward * 10f);
  }

  public void DropBombsToEmptyArea()
  {
    // Stops the previous routine so two drop sequences never overlap.
    if (dropBombsRoutine != null)
      StopCoroutine(dropBombsRoutine);
    dropBombsRoutine = StartCoroutine(DropingAllBombsOnEmptyArea());
  }

  IEnumerator DropingAllBombsOnEmptyArea()
  {
    for (int i = 0; i < bombs.Count; i++)
    {
      yield return new WaitForSeconds(0.5f);
      // Drops every bomb in list order, whether it is active or not, after a 0.5 s wait each, so
      // 10 bombs take 5 s. The integer Range overload yields 0 to 49.
      bombs[i].Drop(ColliderUtility.RandomDirection(UnityEngine.Random.Range(0, 50)));
    }
  }

  public void OnGameOver()
  {
    // Cancels Invoke calls scheduled on this component only.
    this.CancelInvoke();
    activeRockets = 0;
  }

  public void ResetRockets()
  {
    for (int i = 0; i < pool.Count; i++)
    {
      pool[i].reset();
    }

    for (int i = 0; i < bombs.Count; i++)
    {
      bombs[i].reset();
    }
  }

  public void SetRocketTorque(float value)
  {
    foreach (Rocket r in pool)
    {
      // The int Random.Range gives -50 to 19, so each rocket gets its own offset, biased downward.
      r.torque = InterfaceUtilily.Remap(value, 50f, 400f) + UnityEngine.Random.Range(-50, 20);
    }
  }

  public void SetRocketForce(float value)
  {
    foreach (Rocket r in pool)
    {
      // The bounds scale with the physics step. At 0.02 s they become 2500 and 12500.
      r.engineForce = InterfaceUtilily.Remap(value, 50f / Time.fixedDeltaTime, 250f / Time.fixedDeltaTime)
        + UnityEngine.Random.Range(-50, 20);
    }
  }

  public void SetRocketDrag(float value)
  {
    foreach (Rocket r in pool)
    {
      // The bounds are passed high-to-low, in the reverse order of the other setters.
      r.SetDrag(InterfaceUtilily.Remap(value, 10f, 1f));
    }
  }

  public void SetRocketMass(float value)
  {
    foreach (Rocket r in pool)
    {
      r.GetComponent<Rigidbody>().mass = InterfaceUtilily.Remap(value, 0.05f, 1.5f);
    }
  }

  public void SpawnRocketAtPoint(Vector3 point, Quaternion rotation)
  {
    for (int i = 0; i < pool.Count; i++)
    {
      Rocket r = pool[i];
      // Picks the first rocket flagged ready to pick, not merely inactive. If none is ready,
      // nothing spawns.
      if (r.isReadyToPick)
      {
        r.Spawn(point, rotation);
        break;
      }
    }
  }
}
