/*
 * Example "Components": the loose gameplay components in one small isometric world. Run it with
 * `--scene Components`. The mouse (set by `click X Y`, held with `hold Mouse0|Mouse1 S`) drives the
 * Thrower, the Dragger and the ParticleMarker; touches drive the WUI arrows and the SwipeController;
 * the keys the Demo below reads stand in for the game code that would call the rest. Log lines:
 * "log: <decal> smudges: N", "log: road ends at z=Z", "log: swipe: Left".
 */
using UnityEngine;
using static SceneKit;

public static class ComponentsScene
{
	/// <summary>The game's part: the arrow keys walk the Humanoid, B bursts it, F flips the puppet, P
	/// toggles the sprayer; it logs the swipes, each Decal's smudge count and where the road ends, and
	/// keeps the rope's length for `inspect Demo`.</summary>
	public class Demo : MonoBehaviour
	{
		public Humanoid rider;
		public Flipper puppet;
		public ParticleMarker sprayer;
		public MeshFilter rope;
		public int floorSmudges, carouselSmudges;
		public float roadEnd, ropeLength;

		void Start()
		{
			puppet.Init();
			SwipeController.Instance.onSwipe.AddListener(swipe => Debug.Log("swipe: " + swipe));
		}

		void Update()
		{
			if (!rider.dead)
				rider.transform.position += new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")) * (4f * Time.deltaTime);
			if (Input.GetKeyDown(KeyCode.B)) rider.Burst(Vector3.up, 300f);
			if (Input.GetKeyDown(KeyCode.F))
			{
				puppet.Flip();
				HingeJoint2D hinge = puppet.GetComponentInChildren<HingeJoint2D>();
				Debug.Log("flipped: hinge anchor " + hinge.anchor + ", limits " + hinge.limits.min + ".." + hinge.limits.max
					+ ", collider offset " + puppet.GetComponentInChildren<Collider2D>().offset);
			}
			if (Input.GetKeyDown(KeyCode.P)) Debug.Log("sprayer: " + ((sprayer.emit = !sprayer.emit) ? "on" : "off"));
			ropeLength = rope.transform.localScale.x > 0f ? rope.sharedMesh.bounds.size.magnitude : 0f;
			int floor = 0, carousel = 0;
			float end = roadEnd;
			foreach (Transform t in FindObjectsOfType<Transform>())
			{
				if (t.name == "Smudge(Clone)") floor++;
				else if (t.name == "Paint(Clone)") carousel++;
				else if (t.name == "connector") end = Mathf.Max(end, t.position.z);
			}
			if (floor != floorSmudges) Debug.Log("Floor smudges: " + (floorSmudges = floor));
			if (carousel != carouselSmudges) Debug.Log("Carousel smudges: " + (carouselSmudges = carousel));
			if (end != roadEnd) Debug.Log("road ends at z=" + (roadEnd = end));
		}
	}

	public static void Build()
	{
		Camera cam = Node("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 8f;
		cam.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
		Vector3 camOffset = cam.transform.forward * 20f;
		cam.transform.position = -camOffset; // where the Humanoid (at the origin) keeps it
		RectTransform canvas = Rect("Canvas", null, Screen.width, Screen.height);
		canvas.gameObject.AddComponent<Canvas>();
		Label("Fps", canvas).gameObject.AddComponent<FpsMeter>();

		// Decals: the floor and the carousel, each with its pool of smudges.
		DecalManager decals = Add<DecalManager>("Decals", null);
		decals.pools = new[] { new DecalPool { prefab = Smudge("Smudge"), size = 30 }, new DecalPool { prefab = Smudge("Paint"), size = 5 } };
		GameObject floor = Solid("Floor", null, new Vector3(30f, 1f, 30f), Paint("floor"));
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		floor.AddComponent<Decal>().poolIndex = 0;

		// A turning carousel (Rotator) carrying a crate that paints it (SpherecastMarker), keeps its
		// height (ParticleBullet) and can be hooked by the Dragger.
		GameObject carousel = Solid("Carousel", null, new Vector3(3f, 0.2f, 3f), Paint("carousel"));
		carousel.transform.position = new Vector3(1.5f, 0.1f, -1.5f);
		carousel.AddComponent<Decal>().poolIndex = 1;
		Rotator rotator = carousel.AddComponent<Rotator>();
		rotator.axis = Vector3.up;
		rotator.speed = 20f;
		GameObject crate = Solid("Crate", carousel.transform, new Vector3(0.8f, 0.8f, 0.8f), Paint("crate"));
		crate.transform.localPosition = new Vector3(1f, 0.5f, 0f);
		Rigidbody crateBody = crate.AddComponent<Rigidbody>();
		crateBody.useGravity = false;
		crateBody.drag = crateBody.angularDrag = 1f;
		SpherecastMarker brush = crate.AddComponent<SpherecastMarker>();
		brush._radius = 0.5f;
		brush.maxRate = 0.5f;
		brush.color = new Color(0f, 1f, 0f);
		crate.AddComponent<ParticleBullet>();

		// Dragger: a held button hooks what is under the cursor to a kinematic hook by a spring; the rope is a quad.
		Rigidbody hook = Add<Rigidbody>("Hook", null);
		hook.isKinematic = true;
		hook.gameObject.AddComponent<SpringJoint>().spring = 20f;
		GameObject rope = Node("Rope", null, typeof(MeshFilter), typeof(MeshRenderer));
		rope.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Rope", vertices = new Vector3[4] };
		rope.GetComponent<MeshRenderer>().sharedMaterial = Paint("rope");
		Dragger dragger = Add<Dragger>("Dragger", null);
		dragger.mode = Dragger.Mode.Perspective;
		Set(dragger, "_hook", hook);
		dragger.rope = rope.transform;

		// Thrower: a click throws a ball along the cursor's ray; its CollisionMarker marks the Decal it meets.
		GameObject ball = Node("Ball", null, typeof(SphereCollider), typeof(Rigidbody), typeof(CollisionMarker));
		ball.layer = 2; // Ignore Raycast: the Dragger's ray passes it
		ball.GetComponent<SphereCollider>().radius = 0.2f;
		ball.GetComponent<Rigidbody>().useGravity = false;
		Thrower thrower = Add<Thrower>("Thrower", null);
		thrower.projectile = Prefab(ball.GetComponent<Rigidbody>());
		thrower.followMouse = true;

		// Sprayer: with emit on (P) and the left button held it emits paint down at the floor, where its
		// ParticleMarker leaves smudges.
		GameObject sprayer = Node("Sprayer", null, typeof(ParticleSystem));
		sprayer.transform.position = new Vector3(-1.5f, 3f, 1.5f);
		sprayer.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		ParticleSystem.MainModule main = sprayer.GetComponent<ParticleSystem>().main;
		main.playOnAwake = false;
		sprayer.GetComponent<Renderer>().sharedMaterial = Paint("spray");
		ParticleMarker spray = sprayer.AddComponent<ParticleMarker>();
		spray.color = new Color(0f, 0f, 1f);

		// The Humanoid: a box collider and three BodyParts; the camera follows it.
		ParticleSystem blood = Node("Blood", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		main = blood.main;
		main.playOnAwake = main.loop = false;
		main.duration = 0.5f;
		GameObject rider = Node("Rider", null);
		rider.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		rider.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
		Humanoid humanoid = rider.AddComponent<Humanoid>();
		humanoid.camOffset = camOffset;
		humanoid.camspeed = 2f;
		Part("Legs", rider.transform, 0.45f, new Vector3(0.6f, 1f, 0.4f), blood, false);
		Part("Torso", rider.transform, 1.3f, new Vector3(0.8f, 0.8f, 0.4f), blood, true);
		GameObject fire = Node("fire", Part("Head", rider.transform, 1.95f, new Vector3(0.4f, 0.4f, 0.4f), blood, true), typeof(ParticleSystem));
		fire.SetActive(false);

		// A rail on layer 13 along the left: walking the Humanoid into it reloads scene 0 four seconds later.
		GameObject rail = Solid("Rail", null, new Vector3(1f, 1f, 30f), Paint("rail"));
		rail.layer = 13;
		rail.transform.position = new Vector3(-3f, 0.55f, 0f);
		rail.AddComponent<Rigidbody>().useGravity = false;

		// RoadGenerator: pooled tiles of 10 units, each placed at the last one's connector.
		GameObject tile = Node("Tile", null, typeof(MeshFilter), typeof(MeshRenderer));
		tile.GetComponent<MeshFilter>().sharedMesh = Box(new Vector3(4f, 0.1f, 10f));
		Node("connector", tile.transform).transform.localPosition = new Vector3(0f, 0f, 10f);
		tile.AddComponent<Tile>().connector = tile.transform.Find("connector");
		Add<RoadGenerator>("Road", null).tile = tile.GetComponent<Tile>();

		// WUILayout on the camera: arrows at the screen's lower corners turn "shit" (the name WUIElement looks up).
		Transform hud = Node("HUD", cam.transform).transform;
		Sprite(Node("shit", hud)).transform.localPosition = new Vector3(0f, -6.5f, 0f);
		WUIElement left = Arrow("arrowLeft", hud, TextAnchor.LowerLeft);
		WUIElement right = Arrow("arrowRight", hud, TextAnchor.LowerRight);
		Set(hud.gameObject.AddComponent<WUILayout>(), "elements", new System.Collections.Generic.List<WUIElement> { left, right });

		// Flipper over a 2D puppet: a Flippable board with a hinge, an offset polygon and a sticker sprite.
		Flipper puppet = Add<Flipper>("Puppet", null);
		puppet.transform.position = new Vector3(-2f, 1f, 2f);
		GameObject board = Node("Board", puppet.transform, typeof(PolygonCollider2D), typeof(HingeJoint2D), typeof(Flippable));
		board.GetComponent<PolygonCollider2D>().offset = new Vector2(0.2f, 0f);
		HingeJoint2D hinge = board.GetComponent<HingeJoint2D>();
		hinge.anchor = hinge.connectedAnchor = new Vector2(0.3f, 0.5f);
		hinge.useLimits = true;
		hinge.limits = new JointAngleLimits2D { min = -30f, max = 45f };
		Sprite(Node("Sticker", board.transform)).transform.localPosition = new Vector3(0.3f, 0.2f, 0f);

		Add<SwipeController>("SwipeController", null);
		Demo demo = Add<Demo>("Demo", null);
		demo.rider = humanoid;
		demo.puppet = puppet;
		demo.sprayer = spray;
		demo.rope = rope.GetComponent<MeshFilter>();
	}

	static Transform Smudge(string name)
	{
		GameObject smudge = Node(name, null, typeof(MeshFilter), typeof(MeshRenderer));
		smudge.GetComponent<MeshRenderer>().sharedMaterial = Paint(name);
		return Prefab(smudge).transform;
	}

	static Transform Part(string name, Transform rider, float height, Vector3 size, ParticleSystem blood, bool jointed)
	{
		GameObject part = Node(name, rider, typeof(BoxCollider), typeof(Rigidbody), typeof(PositionSaver3), typeof(BodyPart));
		part.transform.localPosition = new Vector3(0f, height, 0f);
		part.GetComponent<BoxCollider>().size = size;
		part.GetComponent<Rigidbody>().isKinematic = true;
		part.GetComponent<BodyPart>().bloodSplash = blood;
		if (jointed) part.AddComponent<ConfigurableJoint>();
		return part.transform;
	}

	static GameObject Sprite(GameObject go)
	{
		Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new UnityEngine.Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4f); // one unit
		sprite.name = go.name;
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		return go;
	}

	static WUIElement Arrow(string name, Transform hud, TextAnchor anchor)
	{
		GameObject arrow = Sprite(Node(name, hud, typeof(PolygonCollider2D)));
		WUIElement element = arrow.AddComponent<WUIElement>();
		element.anchor = anchor;
		element.offset = new Vector2(0.5f, 1f);
		return element;
	}
}
