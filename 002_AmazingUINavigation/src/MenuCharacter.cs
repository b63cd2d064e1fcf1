/*
 * Drives one lobby character from Input System callbacks, moving it, aiming it at the mouse and
 * letting it talk to the nearest LobbyNPC. The callbacks store the stick vector in movimentDir and
 * raise UnityEvents on button presses; Start wires Confirm to TryInteract and Start to PressStart.
 * Each frame, unless LobbyManager is paused, Update applies velocity, drives the animator, rotates
 * the aim pivot, flips facing and rescans for NPCs, in that order. Start also subscribes to
 * DataCarrier.onCharactersChange so the sprite and shadow are reskinned for this player's slot,
 * and OnDestroy removes that subscription.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class MenuCharacter : MonoBehaviour
{
	
	#region ================== VARIABLES ==================
	
	// References
	public PlayerInput playerInput;
	/// <summary>
	/// Pivot that is rotated toward the aim; the aim vector is also measured from its position.
	/// </summary>
	public Transform center;
	/// <summary>
	/// Its local position is replaced per character by InitializeCreature.
	/// </summary>
	public Transform shadow;
	public Rigidbody2D rb;
	public Animator anim;
	public SpriteRenderer rend;
	protected Collider2D col;
	
	// Movement 
	public Vector2 movimentDir;
	/// <summary>
	/// Smoothed unit-ish aim vector, eased toward the cursor each frame rather than snapped.
	/// </summary>
	public Vector2 aimDir;
	public float speed = 2;
	
	// Animations
	public bool walk;
	/// <summary>
	/// Facing flags are toggled only by FlipHor and FlipVer, so they always track the last flip.
	/// </summary>
	public bool facingRight = false;
	public bool facingDown = false;
	/// <summary>
	/// While true, MovimentUpdate zeroes velocity instead of applying movimentDir.
	/// </summary>
	private bool lockMovimentInput = false;

	// NPCs
	public LobbyNPC nearestNpc;


	/// <summary>
	/// Radius in world units of the overlap circle used to look for NPCs.
	/// </summary>
	[SerializeField] private float interactionRange = 2f;
    /// <summary>
    /// Shown only while nearestNpc is set, refreshed every unpaused frame.
    /// </summary>
    public GameObject interactButton;

	#region EVENTS

	// ================ EVENTS ===================
	public UnityEvent onPlayerStart;
	public UnityEvent onPlayerConfirm;
	public UnityEvent onPlayerCancel;
	public UnityEvent onPlayerSelect;
	public UnityEvent onPlayerSquare;
	public UnityEvent onPlayerTriangle;
	public UnityEvent onRightButton;
	public UnityEvent onLeftButton;

	#endregion
	
	#endregion	
	
	#region ================== BASE FUNCTIONS ==================
	
	/// <summary>
	/// Listeners are added here in code, so they run in addition to any set in the inspector.
	/// </summary>
	private void Start()
	{
		// Overrides any inspector value with the PlayerInput on this same GameObject.
		playerInput = GetComponent<PlayerInput>();
		Singleton<DataCarrier>.Instance.onCharactersChange += OnCharactersChange;
		onPlayerConfirm.AddListener(TryInteract);
		onPlayerStart.AddListener(PressStart);
	}

	private void Update()
	{
		// While paused the character is stopped and the rest is skipped, so nearestNpc and the
		// interact button keep their last state.
		if(Singleton<LobbyManager>.Instance.paused)
		{
			SetVelocity(Vector2.zero);
			return;
		}
		
		// Movement runs before the animator because AnimatorUpdate derives walk from movimentDir;
		// flips run after both.
		MovimentUpdate();
		AnimatorUpdate();
		PlayerInput();
		FlipControl();
		FindNearestInteractable();
        interactButton.gameObject.SetActive(nearestNpc != null);
    }

    #endregion

    public void OnCharactersChange(List<CharacterEnum> characters)
	{
		// A playerIndex of -1 means this PlayerInput has no player slot, so there is no list entry
		// to read.
		if (playerInput.playerIndex == -1)
		{
			return;
		}		
		// The list is indexed by player index, so it needs an entry for every joined player.
		InitializeCreature(characters[playerInput.playerIndex]);
		Singleton<LobbyPlayersManager>.Instance.SetRichPresence();
	}

	public void PressStart()
	{
		// Passes this player's index so the lobby knows who pressed Start.
		Singleton<LobbyManager>.Instance.OnStart(playerInput.playerIndex);
	}

	private void TryInteract()
	{
		if (nearestNpc == null)
		{
			return;
		}
		// Pause is checked here too because the confirm event can fire between Update calls.
		if(Singleton<LobbyManager>.Instance.paused)
		{
			return;
		}

		nearestNpc.Interact(playerInput.playerIndex);
	}

	/// <summary>
	/// Each NPC that is nearer than all before it in the overlap results becomes nearestNpc and
	/// gets OnPlayerEnter, and the one it replaces gets OnPlayerExit; the NPC that stays nearest is
	/// sent OnPlayerEnter again every frame.
	/// </summary>
	private void FindNearestInteractable()
    {
		// Find the nearest trainer in range
		Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, interactionRange);
		List<LobbyNPC> interactables = new List<LobbyNPC>();

		foreach (var result in results)
		{
			LobbyNPC trainer = result.GetComponent<LobbyNPC>();
			if (trainer != null)
			{
				interactables.Add(trainer);
			}
		}

		// Starts at infinity so the first NPC found always wins the first comparison.
		float minDistance = Mathf.Infinity;
		// Player doesnt have a nearest trainer, so exit
		if (interactables.Count == 0 && nearestNpc != null)
		{
			nearestNpc.OnPlayerExit();
			nearestNpc = null;
		}

		for (int i = 0; i < results.Length; i++)
		{
			Collider2D col = results[i];
			LobbyNPC newTrainer = col.GetComponent<LobbyNPC>();
			if (newTrainer != null)
			{
				float newDistance = Vector2.Distance(this.transform.position, col.transform.position);
				if (newDistance < minDistance)
				{
					minDistance = newDistance;
					// The bare nearestNpc test uses Unity's object truth check, which is false for
					// both null and destroyed objects.
					if (nearestNpc != newTrainer && nearestNpc)
					{
						nearestNpc.OnPlayerExit(); // Notify the previous trainer
					}

					nearestNpc = newTrainer;
					nearestNpc.OnPlayerEnter();  // Notify the new trainer
				}
			}
		}
	}

	/// <summary>
	/// Reads the mouse through the legacy Input class, not through PlayerInput, and turns the
	/// cursor into a rotation of center.
	/// </summary>
	public void PlayerInput()
	{
		// Get Input

		// Get direction towards the mouse
		Vector3 cursorWorldPos = Input.mousePosition;
		// Camera.main must exist, or this line throws every frame.
		cursorWorldPos = Camera.main.ScreenToWorldPoint(cursorWorldPos);
		cursorWorldPos.z = transform.position.z; // Keep z position the same (2D game)

		// Calculate the direction vector from the character to the cursor
		Vector3 direction = cursorWorldPos - center.position;

		// Normalize the direction vector
		direction = direction.normalized;

		// Set the aim direction
		SetAimDir(Vector2.Lerp(aimDir, direction, Time.deltaTime * 10));

		// Calculate the angle to rotate the sprite (in degrees)
		float angle = Mathf.Atan2(aimDir.x, aimDir.y) * Mathf.Rad2Deg;

		// Atan2(x, y) gives the angle clockwise from +Y, and negating it for Z points center's up
		// axis along aimDir: aim (1, 0) gives 90 degrees, so Z is -90 and up faces right.
		Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, -angle));

		center.rotation = rotation;
	}

	public void AnimatorUpdate()
	{
		// The animator gets -1 when facing down and 1 otherwise.
		anim.SetFloat("Vertical", facingDown ? -1 : 1);
		this.walk = movimentDir.x != 0 || movimentDir.y != 0;
		anim.SetBool("Walk", walk);
		anim.SetFloat("speedSide", 1);
	}

	public void FlipControl()
	{
		// A 0.1 dead zone stops small stick drift from flipping sideways, while vertical flips
		// react to any nonzero y.
		if (this.facingRight && movimentDir.x < -0.1f)
		{
			this.FlipHor();
		}
		if (!this.facingRight && movimentDir.x > 0.1f)
		{
			this.FlipHor();
		}
					
		
		if (!this.facingDown && movimentDir.y < 0)
		{
			this.FlipVer();
		}
		if (this.facingDown && movimentDir.y > 0)
		{
			this.FlipVer();
		}
		
	}
	
	public void FlipHor()
	{
		this.facingRight = !this.facingRight;
		// flipX mirrors the sprite exactly while facingRight is true.
		rend.flipX = this.facingRight;
	}

	public void FlipVer()
	{
		this.facingDown = !this.facingDown;
	}
		
	public void MovimentUpdate()
	{
		// Normalizing keeps diagonal speed equal to straight speed: (1, 1) becomes about (0.707,
		// 0.707), times speed 2.
		Vector2 dir = movimentDir.normalized;
		if (!this.lockMovimentInput)
		{
			this.SetVelocity(dir * this.speed);
		}
		else
		{
			this.LockRigidbody();
		}
	}
	
	public void SetVelocity(Vector2 velocity)
	{
		rb.linearVelocity = velocity;
	}

	public void LockRigidbody()
	{
		this.rb.linearVelocity = new Vector2(0, 0);
	}
	
	public void SetMovingDir(Vector2 _movingDir)
	{
		this.movimentDir = _movingDir;
	}
	
	public void SetAimDir(Vector2 _aimDir)
	{
		this.aimDir = _aimDir;
	}
	//INPUT SYSTEM
	public void OnPlayerMove(InputAction.CallbackContext context)
	{
		// Stored raw; MovimentUpdate normalizes it and FlipControl reads its signs.
		movimentDir = context.ReadValue<Vector2>();
	}
	
	public void OnConfirm(InputAction.CallbackContext context)
	{
		// Only the performed phase raises the event, so one press fires once rather than also on
		// started and canceled.
		if (!context.performed)
		{
			return;
		}		
		onPlayerConfirm?.Invoke();
	}
	
	public void OnCancel(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onPlayerCancel?.Invoke();
	}
	
	public void OnStart(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onPlayerStart?.Invoke();
	}
	
	public void OnRightButton(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onRightButton?.Invoke();
	}
	
	public void OnLeftButton(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onLeftButton?.Invoke();
	}
	
	public void OnSelectButton(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onPlayerSelect?.Invoke();
	}
	
	public void OnSquareButton(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onPlayerSquare?.Invoke();
	}
	
	public void OnTriangleButton(InputAction.CallbackContext context)
	{
		if (!context.performed)
		{
			return;
		}		
		onPlayerTriangle?.Invoke();
	}
	
	//Initialize
	public void InitializeCreature(CharacterEnum _character)
	{
		// Pokemon Scriptable
		PokemonScriptable pokemon = Singleton<DataCarrier>.Instance.characterInfo.characterList[(int)_character].character;

		// Animator
		anim.runtimeAnimatorController = pokemon.skins[pokemon.currentSkin];
		
		// Shadow
		this.shadow.DOComplete();
		// The character list is indexed by the enum's int value, and the animator takes that
		// entry's current skin; DOComplete jumps any running shadow tween to its end first, so it
		// cannot move the shadow after the new position is set.
		this.shadow.localPosition = pokemon.status.shadowPosition;
	}

    #region EVENTS
    private void OnDestroy()
	{
		// Skips the unsubscribe when DataCarrier is already gone during teardown.
		if (Singleton<DataCarrier>.Instance == null) return;
		Singleton<DataCarrier>.Instance.onCharactersChange -= OnCharactersChange;
	}
	#endregion

}
