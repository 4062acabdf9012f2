/*
 * Each frame, places this object 20 units above targetob's position; nothing moves while targetob
 * is null.
 */
using UnityEngine;

[System.Serializable]
public class lightfollow : MonoBehaviour {
    
    // The object to stay above.
    public Transform targetob;
    public Vector3 pos;
    
    public void Update(){
    	if (targetob != null){
    	
    	pos = targetob.position;
    	
    	pos.y+=20;
    	
    		transform.position=pos;
    		
    		
    	}
    
    }
   
 }
