/*
 * Drives the chick: Start keeps the TweenPosition of the child named head, which PlayHeadTween
 * rewinds and replays with an optional hit sound on each peck. The two losing methods play a sound
 * and push the Rigidbody with a random force, which only moves it once the body is non-kinematic.
 */
using System;
using UnityEngine;


public class PokingChick : MonoBehaviour {


    public AudioClip m_HitSound;
    public AudioClip m_DieSound;
    public AudioClip m_TimeOutSound;
    
    TweenPosition m_MoveHeadTween;
	// Use this for initialization
	void Start () {
        GameObject headGO = null;
        // If several children are named head the last wins; with none, headGO stays null and
        // reading its component throws.
        foreach(Transform child in transform){
            if(child.name.Equals("head")){
                headGO = child.gameObject;
            }
        }
        m_MoveHeadTween = headGO.GetComponent<TweenPosition>();
    }

    public void PlayHeadTween(){
        if(m_HitSound != null)
        {
            NGUITools.PlaySound(m_HitSound);
        }
        m_MoveHeadTween.ResetToBeginning();
        m_MoveHeadTween.PlayForward();
    }

    public void PlayDieTween(){
        NGUITools.PlaySound(m_DieSound);
        float xForce = UnityEngine.Random.Range(-200.0F, -20.0F);
        float yForce = UnityEngine.Random.Range(-100.0F, -10.0F);
        float zForce = UnityEngine.Random.Range(-150.0F, -50.0F);
        GetComponent<Rigidbody>().AddForce(new Vector3(xForce, yForce,zForce));
    }

    public void PlayTimerUpTween(){
        NGUITools.PlaySound(m_TimeOutSound);
        float xForce = UnityEngine.Random.Range(-20.0F, 10.0F);
        float yForce = UnityEngine.Random.Range(-100.0F, 50.0F);
        float zForce = UnityEngine.Random.Range(-150.0F, -50.0F);
        GetComponent<Rigidbody>().AddForce(new Vector3(xForce, yForce,zForce));
    }
}
