/*
 * Tracks a character's health and turns the character into a physics ragdoll when health reaches
 * zero. Start collects the child rigidbodies and colliders, makes the bodies kinematic and
 * disables most colliders so the animated character moves normally. Damage arrives through
 * decreaseHealth or decreaseHealthForce, called from collisions with fast, tagged bodies or from
 * the OnHit and OnHitCar messages. When health reaches zero, the limbs become dynamic again and
 * the movement, AI and animation components are removed according to charType. Update keeps an
 * optional health bar filled in proportion to the remaining health.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.AI;

public class CharHealth : MonoBehaviour
{

    /// <summary>
    /// Chooses which components Start loads and which teardown branch runs on death; Robot loads no
    /// AI or third-person character components.
    /// </summary>
    public type charType;

    public enum type { Pedestrian, Enemy, Robot };

    public float currentHealth;
    public float maxHealth = 100;

    public float damageMultiplier = 5;

    /// <summary>
    /// Compared in OnCollisionEnter against the other body's speed and against its negative z
    /// velocity.
    /// </summary>
    [Header("Velocity Required To Die:")]
    public float velocityToDie = 10;

    public bool dead;

    /// <summary>
    /// Start appends to these lists rather than replacing them, so entries assigned in the
    /// inspector stay.
    /// </summary>
    public List<Rigidbody> ragdollObject;
    public List<Collider> colliderObject;

    /// <summary>
    /// Tags of objects whose collisions can kill, and collider tags that setKinematic leaves
    /// enabled.
    /// </summary>
    public List<string> tags;

    public AICharacterControl aicontroller;

    private Rigidbody rb;

    private Animator anim;

    public ThirdPersonCharacter tpCharacter;

    private NavMeshAgent navAgent;

    private CapsuleCollider capCollider;

    private ThirdPersonUserControl thirdUserControl;

    public bool invincible;

    public GameObject weaponObject;

    public ParticleSystem muzzle;

    public ParticleSystem muzzle2;

    [Header("Destroy Parameters:")]
    public bool destroyWhenDead;
    public float destroyTimer = 10;

    [TextArea(5, 10), Header("Message To Show When Game Over:")]
    public string gameOverMessage = "A Civilian Was Killed.";

    [Header("Score:")]
    public int score = 20;

    [Space(10)]
    public UnityEngine.UI.Image healthBar;

    private void Start()
	{
		//Assigning Ragdoll Elements//
		for (int i = 0; i < GetComponentsInChildren<Rigidbody>(true).Length; i++) 
		{
			// The root's own Rigidbody is excluded, so the body that moves the character is never
			// made kinematic with the limbs.
			if (GetComponentsInChildren<Rigidbody> (true) [i] != null && GetComponentsInChildren<Rigidbody> (true) [i] != GetComponent<Rigidbody> ()) 
			{
				ragdollObject.Add (GetComponentsInChildren<Rigidbody>(true) [i]);
			}
		}

		for (int i = 0; i < GetComponentsInChildren<Collider> (true).Length; i++) 
		{
			// Colliders on objects sharing the root's tag are skipped, so the ragdoll toggles
			// never disable them; the root capsule is always skipped because its tag is the
			// object's own.
			if (GetComponentsInChildren<Collider> (true) [i] != null && GetComponentsInChildren<Collider> (true) [i].tag != this.gameObject.tag) 
			{
				colliderObject.Add (GetComponentsInChildren<Collider>(true) [i]);
			}
		}
		//End Assigning Ragdoll Elements//
        if (charType == type.Enemy)
        {
            //Loading Componenets//
            aicontroller = GetComponent<AICharacterControl>();
            rb = GetComponent<Rigidbody>();
            anim = GetComponent<Animator>();
            tpCharacter = GetComponent<ThirdPersonCharacter>();
            navAgent = GetComponent<NavMeshAgent>();
            capCollider = GetComponent<CapsuleCollider>();
            print("components loaded.");
            //end Loading Component//
        }
		if (charType == type.Pedestrian) 
		{
			//Loading Componenets//
			aicontroller = GetComponent <AICharacterControl>();
			rb = GetComponent<Rigidbody> ();
			anim = GetComponent<Animator> ();
			tpCharacter = GetComponent<ThirdPersonCharacter> ();
			navAgent = GetComponent<NavMeshAgent> ();
			capCollider = GetComponent<CapsuleCollider> ();
			//end Loading Component//
		}


		if(charType == type.Robot)
		{
			//Loading Componenets//
			navAgent = GetComponent<NavMeshAgent> ();
			capCollider = GetComponent<CapsuleCollider> ();
			anim = GetComponent<Animator> ();
			rb = GetComponent<Rigidbody> ();
			//end Loading Component//
		}
		//Run Once, Start//
		currentHealth = maxHealth;

		// Must run after the lists are built, because it only affects listed bodies and colliders.
		setKinematic ();

		// Every charType loads capCollider, so it is set here for every type; it is never in
		// colliderObject, so setKinematic does not touch it.
		capCollider.enabled = true;
	}

    private void Update()
    {
        if (healthBar)
        {
            // For example, 40 health out of 100 gives a fill of 0.4.
            healthBar.fillAmount = currentHealth / maxHealth;
        }
    }

	private void OnCollisionEnter(Collision col)
	{
		if (findTag(col.gameObject.tag))
		{
			// Because && binds tighter than ||, this reads as two null-checked tests: speed of at
			// least velocityToDie, or z velocity below -velocityToDie. With 10, a body at
			// (8,0,-11) passes and one at (0,0,-6) does not. Damage of maxHealth kills from any
			// health up to maxHealth.
			if (col.collider.GetComponent<Rigidbody>() != null && col.collider.GetComponent<Rigidbody>().velocity.magnitude >= velocityToDie || col.collider.GetComponent<Rigidbody>() != null && col.collider.GetComponent<Rigidbody>().velocity.z < -velocityToDie)
			{
				decreaseHealth(maxHealth);
				print("Got hit.");
			}
		}
	}

	/// <summary>
	/// Linear scan that returns true if any entry matches; an empty tags list never matches.
	/// </summary>
	bool findTag(string objectTag)
	{
		bool found = false;

		for (int i = 0; i < tags.Count; i++) 
		{
			if (tags [i] == objectTag) 
			{
				found = true;
			}
		}

		return found;
	}

    public bool forceApplied;

    public void decreaseHealth(float damage)
    {

        // Invincible characters return before any state changes.
        if (invincible)
        {
            return;
        }

        // A corpse that is hit again gets its sphere collider shrunk and its ragdoll re-enabled
        // before more damage is applied.
        if (dead)
		{
			if (GetComponent <SphereCollider>()) 
			{
				GetComponent<SphereCollider>().radius = 0.5f;
			}

			enableRagdoll();
		}

        currentHealth -= damage;

        if (currentHealth <= 0)
        {
            enableRagdoll();

            if (charType == type.Enemy)
            {
                if (!dead)
                {
                    dead = true;
                }

                // The weapon gets its own body and box collider and is unparented, so it falls
                // away as a separate physics object.
                if (!weaponObject.GetComponent<Rigidbody>())
				{
					weaponObject.AddComponent<Rigidbody>();
				}

				if (!weaponObject.GetComponent<BoxCollider>())
				{
					weaponObject.AddComponent<BoxCollider>();
				}

				weaponObject.transform.parent = null;

				// Destroy takes effect at the end of the frame, so the checks below still find
				// these components and disable them for the rest of this frame.
				Destroy(aicontroller);
				Destroy(tpCharacter);
				Destroy(navAgent);
				Destroy(rb);
				Destroy(anim);
				Destroy(capCollider);

				if (aicontroller) 
				{
					aicontroller.enabled = false;
				}
				if (tpCharacter) 
				{
					tpCharacter.enabled = false;
				}

                if (muzzle)
                {
                    Destroy(muzzle.gameObject);
                }
			}
			if (charType == type.Robot)
			{
                if (!dead)
                {
                    dead = true;
                }

				Destroy(navAgent);
				Destroy(rb);
				// Robots keep their Animator and play a fall through the "fallback" bool;
				// enableRagdoll only turns their colliders on.
				anim.SetBool ("fallback", true);
				Destroy (capCollider);

				if (muzzle) {
					Destroy (muzzle.gameObject);
				}

				if (muzzle2) {
					Destroy (muzzle2.gameObject);
				}
			}

            if (charType == type.Pedestrian)
            {
                if (!dead)
                {
                    dead = true;
                    print("Hostage killed, mission failed.");
                }

                if (navAgent)
                {
                    navAgent.enabled = false;
                }
                Destroy(aicontroller);
                Destroy(tpCharacter);
                Destroy(navAgent);
                Destroy(rb);
                // Pedestrians keep the Animator component but switch it off, which leaves the
                // limbs to physics.
                anim.enabled = false;
                Destroy(capCollider);
            }

			if (destroyWhenDead) 
			{
				// The object is removed destroyTimer seconds after death.
				Destroy (gameObject, destroyTimer);
			}
        }
        else
        {
            // Damage that does not kill plays "hit" on animator layer 2, unless that layer is
            // already in it, so rapid hits do not restart the clip. The controller must have a
            // layer at index 2.
            if (!anim.GetCurrentAnimatorStateInfo(2).IsName("hit"))
            {
                anim.Play("hit");
            } 
        }
    }

		/// <summary>
		/// Uses the same death teardown as decreaseHealth, but sets dead before the type branches.
		/// It does not shrink the sphere collider and plays no hit animation for damage that does
		/// not kill.
		/// </summary>
		public void decreaseHealthForce(float damage)
		{
			if (invincible) 
			{
				return;
			}

			if (dead) 
			{
				enableRagdoll ();
			}

			currentHealth -= damage;

			if (currentHealth <= 0) 
			{
				dead = true;

				enableRagdoll ();

			if (charType == type.Enemy) 
			{
				if (!weaponObject.GetComponent<Rigidbody>())
				{
					weaponObject.AddComponent<Rigidbody>();
				}

				if (!weaponObject.GetComponent<BoxCollider>())
				{
					weaponObject.AddComponent<BoxCollider>();
				}

				weaponObject.transform.parent = null;

			Destroy(aicontroller);
			Destroy(tpCharacter);
			Destroy(navAgent);
			Destroy(rb);
			Destroy(anim);
			Destroy(capCollider);

			if (muzzle) {
				Destroy (muzzle.gameObject);
			}
			}
			if (charType == type.Robot) 
			{
				Destroy(navAgent);
				Destroy(rb);
				anim.SetBool ("fallback", true);
				Destroy (capCollider);

				if (muzzle) {
					Destroy (muzzle.gameObject);
				}

				if (muzzle2) {
					Destroy (muzzle2.gameObject);
				}
			}

		if (charType == type.Pedestrian)
        {

                if (navAgent)
                {
                    navAgent.enabled = false;
                }
                Destroy(aicontroller);
                Destroy(tpCharacter);
                Destroy(navAgent);
                Destroy(rb);
                anim.enabled = false;
                Destroy(capCollider);
        }

        if (destroyWhenDead)
			{
				Destroy(gameObject, destroyTimer);
			}
			}
		}

	void OnHit()
	{
		print ("OnHit function is being called.");
		// The int overload excludes the maximum, so the damage is 10 to 49.
		decreaseHealth (UnityEngine.Random.Range (10, 50));
	}

	void OnHitCar()
	{
		print ("OnHitCar function is being called.");
		decreaseHealth (maxHealth);
	}

	/// <summary>
	/// Robots only get their colliders back and their bodies stay kinematic; other types make each
	/// limb dynamic as well.
	/// </summary>
	void enableRagdoll()
	{
		if (charType == type.Robot) 
		{
			for (int i = 0; i < colliderObject.Count; i++) 
			{
				colliderObject [i].enabled = true;
			}
		}
		else
		{
			for (int i = 0; i < ragdollObject.Count; i++) {
				if (ragdollObject [i].isKinematic) {
					ragdollObject [i].isKinematic = false;
				}
			}

			for (int i = 0; i < colliderObject.Count; i++) {
				colliderObject [i].enabled = true;
			}	
		}
	}

	void setKinematic()
	{
		for (int i = 0; i < ragdollObject.Count; i++) 
		{
			if (ragdollObject [i] != GetComponent<Rigidbody>()) 
			{
				ragdollObject [i].isKinematic = true;
			}
		}

		for (int i = 0; i < colliderObject.Count; i++) 
		{
			// Colliders whose tag is listed in tags stay active while the character is alive.
			if(!tags.Contains(colliderObject [i].tag))
			{
				colliderObject [i].enabled = false;
			}
		}
	}

	/// <summary>
	/// forceApplied is set inside the loop, so the push happens once per life only if there is at
	/// least one ragdoll body.
	/// </summary>
	public void applyForce(Vector3 direction)
	{
		if (forceApplied) 
		{
			return;	
		}

		for (int i = 0; i < ragdollObject.Count; i++) 
		{
			ragdollObject[i].AddForce (direction, ForceMode.Force);
			forceApplied = true;
		}
	}
}
