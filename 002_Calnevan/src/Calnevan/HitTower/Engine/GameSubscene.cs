/*
 * Runs one round of the color-matching tower game. Pooled blocks form a queue, and a tap matching
 * the front block's color scores, drops that block, spawns a new one on top and pushes the timer
 * bar back up. FixedUpdate drains the bar once the first tap has set m_GameRunning. A wrong color
 * or an empty bar sets m_IsDead, plays a losing animation and submits the score, and that
 * animation's callback leaves for the result sub-scene. In the rare music mode, each hit also
 * plays the next chord read from the NoteData text asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using Calnevan.Utils;
using System.Collections;
using Calnevan.Social.Ixdalor;

namespace Calnevan.HitTower.Engine
{
    public class GameSubscene : SubSceneObject
    {

        public AudioClip m_GameStartSound;
        public GameObject m_Block;
        public AudioSource[] m_AudioSourceList;

        /// <summary>
        /// Semitone offsets above C for each note letter; ReadNoteData adds or subtracts one for
        /// sharps and flats, and PlaySound turns the sum into a pitch ratio.
        /// </summary>
        const float C = 0.0F;
        const float D = 2.0F;
        const float E = 4.0F;
        const float F = 5.0F;
        const float G = 7.0F;
        const float A = 9.0F;
        const float B = 11.0F;
        /// <summary>
        /// One chord per NoteData line, built only in music mode; m_CurrentIndex is the chord
        /// PlayNextKey plays next.
        /// </summary>
        List<KeySoundInfo> m_KeySoundInfoList;
        int m_CurrentIndex = 0;
        /// <summary>
        /// Subtracted in PlaySound, so every note sounds four semitones above its offset: C at
        /// octave 0 plays at 2^(4/12), about 1.26 times the clip's pitch.
        /// </summary>
        const float TRANSPOSE = -4.0F;
        
        
        char[] DELIMITER = new char[]{'\r','\n'};

        
        bool m_IsDead;

        /// <summary>
        /// On-screen blocks, front first; the front is the one the player must match. Spare blocks
        /// wait in the stack until their BlockDie event returns them through ReuseBlock.
        /// </summary>
        Queue<DroppableBlock> m_DroppableBlocksQueue;
        Stack<DroppableBlock> m_DroppableBlocksInactiveStack;
        
        int m_ColorRange;

        UILabel m_ScoreLabel;
        int m_Score = 0;
        TimerBar m_TimerBar;

        bool m_GameRunning;

        /// <summary>
        /// Bar drop in units per second; every 30 points adds INCREASE_SPEED, so -130 becomes -134
        /// at 30 points and -138 at 60. Each correct hit lifts the bar 40 units.
        /// </summary>
        float m_TimerDecreasingSpeed = -130.0F;
        float m_TimerIncreasingSpeed = 40.0F;

        /// <summary>
        /// Only y is used; it starts at -498 and stays between TIMER_BAR_Y_MIN and 0, so an idle
        /// player at the starting speed loses after about 492 / 130, roughly 3.8 seconds.
        /// </summary>
        Vector2 m_TimerBarPos = new Vector2(0.0F, -498.0F);

        /// <summary>
        /// Eight blocks on screen from a pool of ten leaves two spares; GenerateBlock pops the pool
        /// and Stack.Pop throws when it is empty, so a block must raise BlockDie before a third
        /// spare is needed.
        /// </summary>
        const int QUEUE_SIZE = 8;
        const int POOL_SIZE = 10;
        const int INCREASE_SPEED_SCORE = 30;
        const float INCREASE_SPEED = -4.0F;
        static Vector2 BLOCK_DROP_HEIGHT = new Vector2(0.0F,1460.0F);
        
        const float TIMER_BAR_Y_MIN = -990.0F;

        PokingChick m_Chick;

        bool m_Pause;

        bool m_MusicMode;
        const int MUSIC_MODE_RANGE = 100;
        const int MUSIC_MODE_TARGET = 5;
        
        void Start()
        {
            m_ColorRange = (int)GameDataHolder.GetInstance().GameDifficulty;
            m_DroppableBlocksQueue = new Queue<DroppableBlock>();
            m_DroppableBlocksInactiveStack = new Stack<DroppableBlock>();

            for(int i = 0; i<POOL_SIZE; i++){
                GameObject blockGameObject = NGUITools.AddChild(gameObject,m_Block);
                DroppableBlock droppableBlock = blockGameObject.GetComponent<DroppableBlock>();
                droppableBlock.BlockDie += ReuseBlock;
                m_DroppableBlocksInactiveStack.Push(droppableBlock);
            }
            EnableController(GameDataHolder.GetInstance().GameDifficulty);

            m_ScoreLabel = GetChildGameObject("ScoreLabel").GetComponent<UILabel>();
            m_TimerBar = GetChildGameObject("TimerBar").GetComponent<TimerBar>();
            m_Chick = gameObject.GetComponentInChildren<PokingChick>();


            float currentHeight = -80.0F;
            for(int i=0;i<QUEUE_SIZE;i++){
                GenerateBlock(new Vector2(0.0F, currentHeight));
                currentHeight += 220.0F;
            }

            // With int arguments Random.Range excludes the upper bound, giving 0 to 99, so music
            // mode comes up one time in a hundred.
            int randomMode = Random.Range(0, MUSIC_MODE_RANGE);
            m_MusicMode = randomMode == MUSIC_MODE_TARGET;
            if(m_MusicMode){
                m_KeySoundInfoList = new List<KeySoundInfo>();
                foreach(string line in Resources.Load<TextAsset>("NoteData").text.Split(DELIMITER, System.StringSplitOptions.RemoveEmptyEntries)){
                    ReadNoteData(line.Split(','));
                }
            }
        }

        void ReadNoteData(string[] noteData){
            KeySoundInfo info = new KeySoundInfo();
            // Reads name and octave pairs: C,0,E,1 gives offset 0 at octave 0 and offset 4 at
            // octave 1. An odd count makes noteData[i+1] throw, as does a non-numeric shift in
            // int.Parse.
            for(int i=0;i<noteData.Length;i+=2){
                string noteName = noteData[i];
                float pitch = 0.0F;
                if(noteName.StartsWith("C")){
                    pitch = C;
                }
                else if(noteName.StartsWith("D")){
                    pitch = D;
                }
                else if(noteName.StartsWith("E")){
                    pitch = E;       
                }
                else if(noteName.StartsWith("F")){
                    pitch = F;        
                }
                else if(noteName.StartsWith("G")){
                    pitch = G;       
                }
                else if(noteName.StartsWith("A")){
                    pitch = A;
                }
                else if(noteName.StartsWith("B")){
                    pitch = B;          
                }
                // A trailing # raises one semitone, otherwise any lowercase b lowers one: C# gives
                // 1, Bb gives 10, and a name matching no letter keeps 0.
                if(noteName.EndsWith("#")){
                    pitch++;
                }
                else if(noteName.Contains("b")){
                    pitch--;
                }

                int numberOfOctaveShifted = int.Parse(noteData[i+1]);
                info.AddNote(pitch, numberOfOctaveShifted);
            }

            m_KeySoundInfoList.Add(info);
        }

        /// <summary>
        /// Wraps the index before reading so the chords loop, and plays note i on audio source i; a
        /// chord with more notes than m_AudioSourceList has sources throws.
        /// </summary>
        void PlayNextKey(){
            if(m_CurrentIndex >= m_KeySoundInfoList.Count){
                m_CurrentIndex = 0;
            }
            KeySoundInfo info = m_KeySoundInfoList[m_CurrentIndex];
            int numberOfSounds = info.NumberOfNotes;
            for(int i = 0; i<numberOfSounds; i++){
                float pitch = info.GetPitch(i);
                int octaveShift = info.GetNumberOfOctaveShifted(i);
                PlaySound(i, pitch, octaveShift);
            }
            m_CurrentIndex++;
        }

        void PlaySound(int channel, float pitchLevel, int octaveShift)
        {
            AudioSource audioSource = m_AudioSourceList[channel];
            // Equal-tempered ratio 2^(semitones / 12): E (4) at octave 1 gives (4 + 4 + 12) / 12,
            // about 3.17 times the clip's pitch.
            audioSource.pitch = Mathf.Pow(2.0F, (pitchLevel - TRANSPOSE + (octaveShift * 12.0F)) / 12.0F);
            audioSource.volume = NGUITools.soundVolume;
            audioSource.Play();
        }
		// Update is called once per frame
		void Update () {
            // Only a single touch that has just begun counts; a zero-direction 2D raycast at the
            // world point returns the collider under it, and its name picks the color handler.
            if(Input.touchCount == 1){
                if(Input.GetTouch(0).phase == TouchPhase.Began){
                    foreach(var touch in Input.touches){
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
                        if(hit.collider != null){      
                            switch(hit.collider.transform.name){
                                case "Button_Red":
                                    OnRedButtonClicked();
                                    break;                            
                                case "Button_Blue":
                                    OnBlueButtonClicked();
                                    break;                          
                                case "Button_Yellow":
                                    OnYellowButtonClicked();
                                    break;                          
                                case "Button_Green":
                                    OnGreenButtonClicked();
                                    break;                          
                                case "Button_Orange":
                                    OnOrangeButtonClicked();
                                    break;                          
                                case "Button_Purple":
                                    OnPurpleButtonClicked();
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inside FixedUpdate, Time.deltaTime is the fixed step, so the bar drains at a steady rate
        /// per second regardless of frame rate.
        /// </summary>
        void FixedUpdate () {
            if(m_GameRunning && !m_Pause){
                UpdateTimerBar(m_TimerDecreasingSpeed * Time.deltaTime);
                CheckTimer();
            }
		}

        void OnApplicationPause(bool isPause){
            m_Pause = isPause;
            if(isPause){
                Time.timeScale = 0;
            } else {
                Time.timeScale = 1;            
            }
        }
        /// <summary>
        /// OnTimerUp clears m_GameRunning, so this fires once; the front block is removed from the
        /// queue and used for the time-up animation.
        /// </summary>
        void CheckTimer(){
            if(m_TimerBarPos.y <= TIMER_BAR_Y_MIN){
                m_IsDead = true;
                OnTimerUp(m_DroppableBlocksQueue.Dequeue());
            }
        }

        /// <summary>
        /// Applies only while y is in (TIMER_BAR_Y_MIN, 0], clamping at 0: from -20 a +40 hit stops
        /// at 0. Once y reaches the minimum the bar no longer moves and CheckTimer ends the game.
        /// </summary>
        void UpdateTimerBar(float relativePosition)
        {
            if(m_TimerBarPos.y <= 0.0F && m_TimerBarPos.y > TIMER_BAR_Y_MIN){
                Vector2 newPosition = new Vector2(0.0F, m_TimerBarPos.y + relativePosition);
                if(newPosition.y > 0.0F){
                    newPosition = Vector2.zero;
                }
                m_TimerBar.SetBarPosition(newPosition);
                m_TimerBarPos = newPosition;
            }
        }

        void GenerateBlock (Vector2 position) {
            DroppableBlock droppableComponent= m_DroppableBlocksInactiveStack.Pop();
            // The int upper bound of Random.Range is exclusive, hence +1: colors run 0 to
            // m_ColorRange inclusive.
            BlockColor blockColor = (BlockColor)Random.Range(0, m_ColorRange+1);
            //create new block
            droppableComponent.AssignProperties(blockColor);
            droppableComponent.transform.localPosition = position;
            droppableComponent.gameObject.SetActive(true);
            m_DroppableBlocksQueue.Enqueue(droppableComponent);
        }

        public void OnRedButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.RED);
            }
        }
        public void OnGreenButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.GREEN);
            }
        }

        public void OnBlueButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.BLUE);
            }
        }
        public void OnYellowButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.YELLOW);
            }
        }
        public void OnOrangeButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.ORANGE);
            }
        }
        public void OnPurpleButtonClicked(){
            if(m_DroppableBlocksQueue.Count>0){
                OnClickCheck(BlockColor.PURPLE);
            }
        }


        public override void OnEnterSubScene()
        {
            NGUITools.PlaySound(m_GameStartSound);
            OnEnterSubSceneDone();
        }

        public override void OnEnterSubSceneDone(){
            RaiseEnableSceneTransit();
            // A kinematic Rigidbody ignores AddForce, so the chick's losing pushes only move it
            // after this.
            m_Chick.GetComponent<Rigidbody>().isKinematic = false;
        }

        /// <summary>
        /// The first tap starts the timer. A match scores, dequeues and tweens the front block,
        /// moves the rest down a slot, spawns a new top block and adds 40 to the bar; a mismatch
        /// ends the game with the front block still queued.
        /// </summary>
        void OnClickCheck(BlockColor inputColor){
            if(!m_IsDead){
                
                m_GameRunning=true;

                DroppableBlock dequeuedBlock = m_DroppableBlocksQueue.Peek();

                if(dequeuedBlock.ColorType == inputColor) {
                    
                    m_Score++;
                    SetScoreLabel(m_Score);
                
                    dequeuedBlock =  m_DroppableBlocksQueue.Dequeue();
                    UpdateQueuePosition();
                    dequeuedBlock.PlayHitPositionTween();
                    if(m_MusicMode){
                        PlayNextKey();
                    }
                    m_Chick.PlayHeadTween();
                    GenerateBlock(BLOCK_DROP_HEIGHT);
                    UpdateTimerBar(m_TimerIncreasingSpeed);

                    if(m_Score%INCREASE_SPEED_SCORE == 0){
                        m_TimerDecreasingSpeed += INCREASE_SPEED;
                    }

                }else{
                    m_IsDead = true;
                    OnGameEnd(dequeuedBlock);
                }
            }
        }
        void UpdateQueuePosition(){
            Vector3 position = new Vector3(0.0F, -80.0F, 0.0F);
            foreach(var block in m_DroppableBlocksQueue){
                block.PlayDropPositionTween(position);
                position = new Vector2(0.0F,position.y+220.0F);
            }
        }

        /// <summary>
        /// Activates the child named InputController_ plus a suffix, such as InputController_Hard;
        /// any other difficulty asks for InputController_ alone.
        /// </summary>
        void EnableController(Difficulty gameDifficulty){
            string controlClass = "InputController_";
            switch(gameDifficulty){
                case Difficulty.EASY:
                    controlClass += "Easy";
                    break;
                case Difficulty.NORMAL:
                    controlClass += "Normal";
                    break;
                case Difficulty.HARD:
                    controlClass += "Hard";
                    break;
                case Difficulty.HELL:
                    controlClass += "Hell";
                    break; 
                case Difficulty.GHOST:
                    controlClass += "Ghost";
                    break;
                default:
                    break;
            }

            GetChildGameObject(controlClass).SetActive(true);
        }

        void SetScoreLabel(float score){
            m_ScoreLabel.text = m_Score.ToString();
        }

        /// <summary>
        /// Moves the failed block to the front slot, plays its death tween with
        /// OnGameEndAnimationFinished as the completion callback, knocks the chick over and submits
        /// the score for the current difficulty.
        /// </summary>
        void OnGameEnd(DroppableBlock lastBlock){
            m_GameRunning = false;
            lastBlock.transform.localPosition = new Vector3(0.0F,-80.0F,0.0F);
            lastBlock.PlayDiePositionTween(new EventDelegate(OnGameEndAnimationFinished));
            m_Chick.PlayDieTween();
            GameDataHolder.GetInstance().SubmitScore(GameDataHolder.GetInstance().GameDifficulty,m_Score);
        }

        void OnTimerUp(DroppableBlock lastBlock){
            m_GameRunning = false;
            lastBlock.transform.localPosition = new Vector3(0.0F,-80.0F,0.0F);
            lastBlock.PlayTimerUpTween(new EventDelegate(OnGameEndAnimationFinished));
            m_Chick.PlayTimerUpTween();
            GameDataHolder.GetInstance().SubmitScore(GameDataHolder.GetInstance().GameDifficulty,m_Score);
        }
        
        public void OnGameEndAnimationFinished(){
            // Leaves for the result sub-scene, turning counter-clockwise, and destroys this scene.
            OnExitSubSceneDone(Constants.SUBSCENE_RESULT,SubSceneManager.TRANSITION_ROTATE_COUNTERCLOCKWISE,true);
        }

        public void ReuseBlock(DroppableBlock block){
            m_DroppableBlocksInactiveStack.Push(block);
        }
        
        
        public void OnShowCommunityButtonClick()
        {
            CalneVanIxdalorAPI.GetInstance().ShowCommunity(() => { });
        }

    }
}
