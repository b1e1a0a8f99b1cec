/*
 * Runs a three-stage tutorial sub-scene. Taps advance chat bubbles, and the play and easy buttons
 * switch between stage objects. The third stage lays out a column of coloured blocks that the
 * player clears by tapping red or blue buttons. Blocks move between an active queue and an
 * inactive stack that acts as a pool. A flag read in Update decides whether a tap is judged as a
 * colour press or advances the bubbles.
 */
using UnityEngine;
using System.Collections;
using Calnevan.HitTower.Data;
using System.Collections.Generic;
using Calnevan.HitTower.Engine;

public class TutorialSubSceneObject : SubSceneObject {


	public GameObject m_Block;
	public PokingChick m_Chick;
	public GameObject m_LeftFinger;
	public GameObject m_RightFinger;
	
	/// <summary>
	/// Holds the active blocks in drop order; Peek always returns the block that the next colour
	/// tap is judged against.
	/// </summary>
	private Queue<DroppableBlock> m_DroppableBlocksQueue;
	/// <summary>
	/// Pool of inactive blocks; InitializeBlocks drains all of it into the queue.
	/// </summary>
	private Stack<DroppableBlock> m_InactiveStack;
	
	// Track whether the next tap goes to the colour buttons rather than the chat bubbles
	private bool m_ButtonInputEnabled = false;
	/// <summary>
	/// Counts correct hits since the last reset; it drives ShowFinger, and play ends when it
	/// reaches four.
	/// </summary>
	private int m_NumberOfObstacleDestroyed = 0;
	/// <summary>
	/// Stays zero until the first GoToStage call, so that call hides no stage object.
	/// </summary>
	private int m_CurrentStage = 0;
	// Use this for initialization
	void Start () {

		// Both collections are created here, so AddBlocksToStage and InitializeBlocks need Start
		// to have run first.
		m_DroppableBlocksQueue = new Queue<DroppableBlock>();
		m_InactiveStack = new Stack<DroppableBlock>();
		
	}

	public override void  OnEnterSubScene ()
	{

		OnEnterSubSceneDone ();
	}

	public override void OnEnterSubSceneDone ()
	{
		RaiseEnableSceneTransit();
		// Entering the sub-scene always starts at stage 1, after scene transit is enabled.
		GoToStage(1);
	}

	public override void OnExitSubScene (int sceneID, int transitMode, bool destroyCurrentScene)
	{
		OnExitSubSceneDone (sceneID, transitMode, destroyCurrentScene);
	}

	public override void OnExitScreenDestroy ()
	{
		base.OnExitScreenDestroy ();
	}
	
	/*
	 * Callback from retry button dialog in game stage
	 */
	public void OnRetry() {
		
		// Blocks still in the queue, including a block judged wrong, go back to the pool before
		// the column is rebuilt.
		EmptyQueueToStack();
		m_Chick.GetComponent<Rigidbody>().velocity = Vector3.zero;
		m_Chick.transform.localRotation = Quaternion.Euler(Vector3.zero);
		// Returns the chick to its fixed starting pose with its motion stopped.
		m_Chick.transform.localPosition = new Vector3(-365, -128.5f, 0);
		InitializeBlocks();
		
		m_NumberOfObstacleDestroyed = 0;

		// Play animation
		GameObject stage = GetChildGameObject("Stage3");
		stage.transform.Find("ChatBubble3").gameObject.SetActive(false);
		// Showing ChatBubble3a makes the next tap in SingleTapScreen re-enable the buttons and
		// restore ChatBubble3.
		stage.transform.Find("ChatBubble3a").gameObject.SetActive(true);
	}
	
	public void OnPlayButtonClick ()
	{
		GoToStage (2);
	}

	public void OnEasyDifficultyButtonClick ()
	{
		GoToStage (3);
	}

	/// <summary>
	/// Hides the current stage object, then shows and prepares the requested one. An ID outside 1
	/// to 3 hides the current stage without showing another, but still becomes the current stage.
	/// </summary>
	private void GoToStage (int stageID)
	{
		switch (m_CurrentStage) {
		case 1:
			GetChildGameObject ("Stage1").SetActive (false);
			break;
		case 2:
			GetChildGameObject ("Stage2").SetActive (false);
			break;
		case 3:
			GetChildGameObject ("Stage3").SetActive (false);
			break;
		}
		
		switch (stageID) {
		case 1:
			GameObject stage1 = GetChildGameObject ("Stage1");
			// The play button stays disabled until the first tap reveals ChatBubble2 and the
			// arrow.
			stage1.transform.Find ("PlayButton").GetComponent<UIButton> ().isEnabled = false;
			stage1.transform.Find ("ChatBubble1").gameObject.SetActive (true);
			stage1.SetActive (true);
			break;
		case 2:
			GameObject stage2 = GetChildGameObject ("Stage2");
			stage2.SetActive (true);
			stage2.transform.Find ("ChatBubble1").gameObject.SetActive (true);
			break;
		case 3:
			GameObject stage3 = GetChildGameObject ("Stage3");
			// Each entry to stage 3 adds ten more blocks to the pool before they are laid out.
			AddBlocksToStage ();
			InitializeBlocks ();
			stage3.SetActive (true);
			stage3.transform.Find ("ChatBubble1").gameObject.SetActive (true);
			break;
		}
				
		m_CurrentStage = stageID;
				
	}
	
	private void AddBlocksToStage() {
		GameObject stage = GetChildGameObject("Stage3");
		for(int i = 0; i < 10; ++i) {
			
			// Each block is cloned from the m_Block prefab under Stage3, starts in the pool, and
			// is reclaimed through BlockDie.
			GameObject droppableBlockGameObject = NGUITools.AddChild(stage, m_Block);
			// Subscribe listener to the event
			DroppableBlock droppableBlock = droppableBlockGameObject.GetComponent<DroppableBlock>();
			droppableBlock.BlockDie += OnBlockDie;
			
			// Add to inactive list
			m_InactiveStack.Push(droppableBlock);
		}
	}
	
	private void OnBlockDie(DroppableBlock droppableBlock) {
		// Add to inactive list
		m_InactiveStack.Push(droppableBlock);
	}
			
	private void EmptyQueueToStack() {
		while( m_DroppableBlocksQueue.Count > 0) {
				m_InactiveStack.Push(m_DroppableBlocksQueue.Dequeue());
		}
	}
	
		
	
	/// <summary>
	/// Pops every pooled block, colours it in a repeating red, red, blue pattern, and stacks the
	/// blocks upward 220 units apart starting at y = -80. With ten blocks the colours are R R B R R
	/// B R R B R, the heights run -80, 140, 360 up to 1900, and the front of the queue is the
	/// lowest block.
	/// </summary>
	private void InitializeBlocks() {
		
		// Color of blocks in each set
		BlockColor[] colors = new BlockColor[]{BlockColor.RED, BlockColor.RED, BlockColor.BLUE};
		int colorIndex=0;
		
		// Initialize first block position
		Vector3 newPosition = new Vector3(0, -80, 0);
		while( m_InactiveStack.Count > 0 ) 
		{	
			DroppableBlock droppableBlock = m_InactiveStack.Pop();
			droppableBlock.gameObject.SetActive(true);
			
			// Assign color
			droppableBlock.AssignProperties(colors[colorIndex%3]);
			colorIndex++;
						
			// Assign position
			droppableBlock.transform.localPosition = newPosition;
			m_DroppableBlocksQueue.Enqueue(droppableBlock);
			newPosition = new Vector2(0, newPosition.y + 220);
						
		}
	}
	
	/// <summary>
	/// Re-tweens the remaining blocks onto the same ladder of heights, so after a dequeue the block
	/// at 140 drops to -80 and each other block falls one slot.
	/// </summary>
	private void UpdateQueuePosition () {
		Vector3 newPosition = new Vector3(0,-80, 0);
		foreach(DroppableBlock droppableBlock in m_DroppableBlocksQueue) {
			droppableBlock.PlayDropPositionTween(newPosition);
			newPosition = new Vector2(0, newPosition.y + 220);
		}
	}
	
		
	private void OnClickCheck(BlockColor inputColor) {

		// Both callers check that the queue is not empty, so Peek cannot throw here.
		DroppableBlock block = m_DroppableBlocksQueue.Peek();
		if(block.ColorType == inputColor) {
			// correct play
			m_NumberOfObstacleDestroyed ++;
			
			// dequeue the input block
			block = m_DroppableBlocksQueue.Dequeue();
			UpdateQueuePosition();
			
			// Chick move
			m_Chick.PlayHeadTween();
			// While the count is 1 to 3, the next hint finger is shown. The fourth hit turns off
			// input and the fingers and passes control to ChatBubble4.
			if(m_NumberOfObstacleDestroyed<4) {
				ShowFinger();
				block.PlayHitPositionTween();
			} else {
				block.PlayHitPositionTween();
				m_LeftFinger.SetActive(false);
				m_RightFinger.SetActive(false);
				m_ButtonInputEnabled = false;
				// Play guide animation
				GameObject stage = GetChildGameObject("Stage3");
				stage.transform.Find("ChatBubble3").gameObject.SetActive(false);
				stage.transform.Find("ChatBubble4").gameObject.SetActive(true);
			}

		}

		else {
			// wrong play
			m_LeftFinger.SetActive(false);
			m_RightFinger.SetActive(false);
			// Chick move
			m_Chick.PlayDieTween();
			
			// The wrong block stays at the front of the queue; OnRetry is handed to its die tween
			// as the callback.
			block.PlayDiePositionTween(new EventDelegate(OnRetry));

			// Invalidate next input
			m_ButtonInputEnabled = false;
		}
		
	}

	void Update() {

		// Only a frame with exactly one touch, in its began phase, is handled.
		if(Input.touchCount ==1) {
		
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				// False means a tap advances the chat bubbles.
				if(m_ButtonInputEnabled) {
					// Check which one was tapped
					foreach (Touch touch in Input.touches) {
						// The ray has zero length and starts at the world point under
						// Input.mousePosition, so it only finds a 2D collider at that point; the
						// collider's name then picks the colour.
						RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
						
						if (hit.collider != null) {
							switch (hit.collider.transform.name) {
							case "Button_Red":
								OnRedButtonClicked ();
								break;
							case "Button_Blue":
								OnBlueButtonClicked();
								break;
							}
						}
					}
	
				} else  {
					SingleTapScreen();	
				}
				
			}
		}		

	}
	
	public void OnRedButtonClicked() {
		
		if(m_DroppableBlocksQueue.Count > 0) {
			OnClickCheck(BlockColor.RED);
		}
	}
	
	public void OnBlueButtonClicked() {
		if(m_DroppableBlocksQueue.Count > 0) {
			OnClickCheck(BlockColor.BLUE);
		}
	}
	
	private void ShowFinger() {
		
		// Red -> red -> blue -> red
		switch(m_NumberOfObstacleDestroyed) {
		case 0:
			m_LeftFinger.SetActive(true);
			m_RightFinger.SetActive(false);
			break;
		case 1:
			m_LeftFinger.SetActive(true);
			m_RightFinger.SetActive(false);
			break;
		case 2:
			m_LeftFinger.SetActive(false);
			m_RightFinger.SetActive(true);
			break;
		case 3:
			m_LeftFinger.SetActive(true);
			m_RightFinger.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Advances the chat-bubble chain for the current stage; stage 2 ignores taps. In stage 3 the
	/// first active bubble in the chain is hidden and the next one shown. Leaving ChatBubble2 or
	/// ChatBubble3a also turns on button input, and leaving ChatBubble10 ends the tutorial.
	/// </summary>
	private void SingleTapScreen() {
		
		switch(m_CurrentStage) {
		
		case 1:
			GameObject stage = GetChildGameObject("Stage1");
			if(stage.transform.Find ("ChatBubble1").gameObject.activeSelf) {
				stage.transform.Find ("ChatBubble1").gameObject.SetActive(false);
				stage.transform.Find ("ChatBubble2").gameObject.SetActive(true);
				stage.transform.Find ("Arrow").gameObject.SetActive(true);
				stage.transform.Find ("PlayButton").GetComponent<UIButton>().isEnabled = true;
			}
			break;
		case 3:
			GameObject stage3 = GetChildGameObject("Stage3");
			if(stage3.transform.Find ("ChatBubble1").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble1").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble2").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble2").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble2").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble3").gameObject.SetActive(true);
				m_ButtonInputEnabled = true;
				ShowFinger();
			} else if(stage3.transform.Find ("ChatBubble3a").gameObject.activeSelf) {
				m_ButtonInputEnabled = true;
				ShowFinger();
				stage3.transform.Find ("ChatBubble3a").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble3").gameObject.SetActive(true);
			} 
			else if(stage3.transform.Find ("ChatBubble4").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble4").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble5").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble5").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble5").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble6").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble6").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble6").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble7").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble7").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble7").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble8").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble8").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble8").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble9").gameObject.SetActive(true);
			} else if(stage3.transform.Find ("ChatBubble9").gameObject.activeSelf) {
				stage3.transform.Find ("ChatBubble9").gameObject.SetActive(false);
				stage3.transform.Find ("ChatBubble10").gameObject.SetActive(true);
			}  else if(stage3.transform.Find ("ChatBubble10").gameObject.activeSelf) {
				// Go back to stage scene
				GameDataHolder.GetInstance().IsTutorialFinished = true;
				// Marks the tutorial done and leaves for the menu sub-scene.
				OnExitSubScene(Constants.SUBSCENE_MENU, SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE, true);
			}

			break;
			
		}
		
	}

}
