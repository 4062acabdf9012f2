/*
 * Draws the in-game toolbar for the running evolution and turns each button press into an action
 * on the creaturecare and rootscript components found in Awake. The navigation buttons find the
 * active creature in CreatureCare.livingAr, step its index with wrap-around and pass the result to
 * newActive, which retargets the camera follower and the spotlight. The love and trash buttons
 * change Root.genopool and Root.fresh directly. saveGenome writes the fittest genomes through
 * GenomeStore on quit, before returning to the menu, and in the timed restart driven by Update.
 * Awake must run before OnGUI, because every handler uses the references it fills.
 */
using UnityEngine;

[System.Serializable]
public class CreatureGui : MonoBehaviour {
	public Texture2D crownicon;
	public Texture2D hearticon;
	public Texture2D trashicon;
 	public Texture2D larrowicon;
 	public Texture2D rarrowicon;
 	public Texture2D saveicon;
 	public Texture2D loadicon;
 	public Texture2D recordicon;
 	public Texture2D stopicon;
 	public Texture2D infoicon;
 	public Texture2D backicon;
 	public int ActiveIndex;
 	public rootscript Root;
 	public GameObject mycam;
 	public camerafollow CameraFollower;
 	public GenomeStore Saver;
 	public videorecorder Recorder;
 	public creaturecare CreatureCare;
   
    /// <summary>
    /// Index of the toolbar button pressed in the current OnGUI call. -1 means no button, and OnGUI
    /// resets it to -1 after handling, so each click acts once.
    /// </summary>
    int tool = -1; 
    
    public GUIContent[] toolbarContent;
    public string infoText = "";
    public bool dinfo = false;
    public int fontSize=10;
    public GUISkin skin;
    public GUISkin skinMobile;

    
   
    
    
    public void Awake(){
    	Root=(rootscript)transform.GetComponent(typeof(rootscript));
    	// Needs an active scene object with exactly this name, because its camerafollow component
    	// decides which limb the camera tracks.
    	mycam  = GameObject.Find("aMain Camera");
    	CameraFollower=(camerafollow)mycam.GetComponent(typeof(camerafollow));
    	Saver = (GenomeStore)transform.GetComponent(typeof(GenomeStore));
    	Recorder = (videorecorder)transform.GetComponent(typeof(videorecorder));
    	CreatureCare= (creaturecare)transform.GetComponent(typeof(creaturecare));
    	   
    	 // The order of this array sets the button indices handled by the switch in OnGUI, so
    	 // reordering the entries changes what each button does.
    	 toolbarContent = new GUIContent[]{
            /*0*/new GUIContent(larrowicon,"show previous tested creature"),
            /*1*/new GUIContent(rarrowicon,"show next tested creature"),
             /*2*/new GUIContent(crownicon, "Shows the best creature evolved so far, the champion. If there is no best creature currently alive, it just shows a random creature from the crowd."),
            /*3*/new GUIContent(hearticon, "Allows you to support a creature with love. It works for the active creature which is just in the middle of the screen. The creature gets more \"children\" then the others, and everyone in the evolution who was better than this creature is killed at the moment."),
            /*4*/new GUIContent(trashicon, "Trashes the active creature. Kills the creature and removes it from genofond."),
             /*5*/new GUIContent(saveicon,"Saves the creature you just see to the library. You can browse your creatures later in the library.Creatures get also saved automatically on application quit."),
             /*6*/new GUIContent(loadicon,"Loads all the creatures saved so far, allowing an advanced evolution"),
             /*7*/new GUIContent(infoicon,"Display the basic information about the current creature. Explore this to observe closer how the creatures with neural networks evolve. You can see how complex they are. Each neuron represents a simple mathematical function, and each link represents a multiplication operation and transfers the results from one neuron to other."),
            /*8*/new GUIContent(backicon,"Back to menu"),
        };
    	
    }
    
    public void saveGenome(){
    	
    	
    	// When rootscript.genapproach is set, genomes are taken from Root.championpool; otherwise
    	// they come from Root.genopool.
    	if(rootscript.genapproach){
    		 var limi=Root.fitnesslimits(Root.championpool);
   			 // Index 1 of the fitnesslimits result is used as the reference fitness for the cutoff
   			 // below.
   			 float ffmax=(float)limi[1];
   			 
   			
   			 foreach(Genome seed in Root.championpool ){
   				// The 0.9999 factor keeps every genome within 0.01% of the reference, so near-ties
   				// are saved too. With ffmax 50, the cutoff is 49.995.
   				if(seed.fitness>ffmax*0.9999f){
   					Debug.Log("saving from champion pool");
   					GenomeStore.saveSingle(seed);
   					
   				}
   			 	
   			 }
    	}else{
    	
    		foreach(Genome seed in Root.genopool){
    			// Uses the same cutoff against Root.maxfitness, so several genomes are saved when
    			// they share the top score.
    			if(seed.fitness>Root.maxfitness*0.9999f){
    				
    				GenomeStore.saveSingle(seed);
    			}
    		}
    	}
    
    
    }
    
    public void OnApplicationQuit() {
    	
    	   	saveGenome();	
    	   
    }
    
    public void saveAndRestart(){
    	// Does nothing during the first 20 seconds of play time, so an early call neither saves
    	// nor quits.
    	if(Time.time>20){
    		
   
    	saveGenome();
    	Application.Quit();
    	Debug.Log("savedrestarted");
    	}
	}
	
	
    public void newActive( Creature activeCreature){
    	// Switches only when the requested creature is not the object held in Root.champion.
    	// Otherwise activeCreature, the camera and the spotlight stay as they are.
    	if(Root.champion!=activeCreature){
    			CreatureCare.activeCreature = activeCreature;
    			
    			 // The camera and the spotlight both track limbs[0], so the creature needs at
    			 // least one limb.
    			 CameraFollower.target=CreatureCare.activeCreature.limbs[0];
    			 Root.spotLight.targetob= CreatureCare.activeCreature.limbs[0];
    			
    		}
    }
    
 
    
    /// <summary>
    /// Searches livingAr linearly by reference. A creature that is not found yields 0, the same as
    /// the first slot, so callers then continue from the start of the list.
    /// </summary>
    public int getLivingPosition(Creature c){
    	Creature cr=null;
    	int cnt=0;
    	foreach(Creature cre in CreatureCare.livingAr){ cr=cre;
    		if(cr==c){return cnt;} 
    		cnt++;
    		} 
    	return 0;
    }
    
    
    public void nextCreature(){
   
    			
    		// The index is recomputed from the active creature rather than reusing the stored
    		// cspect, so it follows that creature's current position in livingAr.
    		CreatureCare.cspect=getLivingPosition(CreatureCare.activeCreature);
    		
    		CreatureCare.cspect +=1;
    		  // Wraps past the end to 0. For example, with 5 living creatures and the active one
    		  // at index 4, the index 5 becomes 0.
    		  if (CreatureCare.cspect>CreatureCare.livingAr.length-1){CreatureCare.cspect=0;}
    		   if(CreatureCare.cspect>=CreatureCare.livingAr.length){CreatureCare.cspect =CreatureCare.livingAr.length-1;}
    		   Root.spectChampion=false;
    		   newActive((Creature)CreatureCare.livingAr[CreatureCare.cspect]);
    	
    }
    
     public void OnGUI() {
    	
    	
    	int i;
    	GUI.skin=skin;
    	
   	  // While rootscript reports a generation pause, only the progress message is drawn and no
   	  // button can be pressed.
   	  if(Root.generationpause!=0){
    		GUI.Box(new Rect(Screen.width/2-100,Screen.height/2-15, 200,25), "Creating generation "+(Root.generations+1));
    	
    	}else{
	    // The info box sits just below the toolbar. The toolbar's height equals one button's
	    // width, which is Screen.width divided by the button count.
	    if(dinfo)
        GUI.Box(new Rect(Screen.width-fontSize*13-10,Screen.width/toolbarContent.Length+5, fontSize*13,fontSize*24), infoText);
    	
	    float width=Screen.width-160.1f;
	    // The buttons are square: the toolbar spans the screen width and is one button-width tall.
	    tool = GUI.Toolbar (new Rect (0, 0, Screen.width, Screen.width/toolbarContent.Length), tool, toolbarContent);
	    // The box height estimates wrapped lines at 8 pixels per character. With Screen.width 800,
	    // width is 639.9, and a 200-character tooltip gives 1600/639.9 ≈ 2.5 lines, so the height
	    // is 2.5*18+10 = 55 pixels. It is never less than 28.
	    if (!string.IsNullOrEmpty(GUI.tooltip)){
		        GUI.Box(new Rect(10,Screen.width/10+5 , width,Mathf.Max(GUI.tooltip.Length*8/width,1)*18+10), "");
		     }
		GUILayout.BeginArea(new Rect(15, Screen.width/10+5 , width-10,155 ));
		// This is the label text used when no tooltip is hovered; a hovered tooltip replaces it
		// below.
		string txt="\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n x                                                                                                                                                                                                                                                                                                                                                                                                                                              x  ";
		 GUILayout.BeginHorizontal();
		 if( !string.IsNullOrEmpty(GUI.tooltip) )
		            {txt= GUI.tooltip;}
		       GUILayout.Label(txt);
		      
		        GUILayout.FlexibleSpace();
		        GUILayout.EndHorizontal(); 
	   GUILayout.EndArea();
    switch (tool)
        {
    	//Previous Creature
    	case 0:
    	
    		// Uses the same index recomputation as nextCreature but steps back instead, so index 0
    		// wraps to the last living creature.
    		CreatureCare.cspect=getLivingPosition(CreatureCare.activeCreature);
    		
    		CreatureCare.cspect -=1;
    		  if (CreatureCare.cspect<0){CreatureCare.cspect=CreatureCare.livingAr.length-1;}
    		   if(CreatureCare.cspect>=CreatureCare.livingAr.length){CreatureCare.cspect =CreatureCare.livingAr.length-1;}
    		   Root.spectChampion=false;
    		   newActive((Creature)CreatureCare.livingAr[CreatureCare.cspect]);
    		
    		break;
        //Next Creature
        case 1:
        	nextCreature();
        	
        break; 
        //Show Champion
       case 2:
            // If no champion is recorded, the last creature in livingAr is stored as the champion
            // before it is shown.
            if(Root.champion==null){
            	Root.champion=(Creature)CreatureCare.livingAr[CreatureCare.livingAr.length-1];
            }
            Root.spectChampion=true;
    			newActive(Root.champion);
          	
            break;
        //Love a Creature (multiplies likeness of a creature in library)
       case 3:
           // Raises the genome's likeFitness by 3, then prunes the pool so that no remaining
           // genome has a higher fitness than the active creature.
           if (CreatureCare.activeCreature!=null){
	           CreatureCare.activeCreature.genome.likeFitness=CreatureCare.activeCreature.genome.likeFitness+3;
	           Genome gn=null;
	           
	            // Iterates backwards so that RemoveAt does not shift entries that are still to be
	            // checked.
	            for( i=Root.genopool.length-1;i>-1;i--){
	            	 gn=(Genome)Root.genopool[i];
	            	 if(gn.fitness>(CreatureCare.activeCreature.fitness)){
							Root.genopool.RemoveAt(i);
					}
				}
			
				
			
				// Root.fresh is emptied and refilled only from this creature. 80 offspring
				// coroutines write into it, and then 10 references to the same genome object are
				// appended.
				Root.fresh.Clear();
				for( i=0;i<80;i++)
		 		{
						
				// Each call starts a coroutine, so offspring may keep arriving in Root.fresh after
				// this handler returns.
				StartCoroutine(GenomeEvolver.newOffsprings(new Genome[] {CreatureCare.activeCreature.genome} ,Root.fresh ,-1000f,Root.TOPOENABLED));
						
				}
				
				for( i=0;i<10;i++)
		 		{
				           
				Root.fresh.Add(CreatureCare.activeCreature.genome);
				}
           }
            break;
        //Trash creature
        case 4:       
           // Lowers likeFitness by 5 and removes this exact genome object from the pool, matched
           // by reference.
           if (CreatureCare.activeCreature!=null){ CreatureCare.activeCreature.genome.likeFitness=CreatureCare.activeCreature.genome.likeFitness-5;
            for( i=Root.genopool.length-1;i>-1;i--){
               if(Root.genopool[i]==(Genome)CreatureCare.activeCreature.genome){
					Root.genopool.RemoveAt(i);
				}
			}
            
             // The position is read before killCreature, and the creature found at that index
             // afterwards becomes active. An index past the end wraps to 0.
             CreatureCare.cspect=getLivingPosition(CreatureCare.activeCreature); CreatureCare.killCreature(CreatureCare.activeCreature);
             if (CreatureCare.cspect>CreatureCare.livingAr.length-1){CreatureCare.cspect=0;}
    		   if(CreatureCare.cspect>=CreatureCare.livingAr.length){CreatureCare.cspect =CreatureCare.livingAr.length-1;}
    		   Root.spectChampion=false;
    		   newActive((Creature)CreatureCare.livingAr[CreatureCare.cspect]);
           }
            break;
        //Save Creature
        case 5:GenomeStore.saveSingle(CreatureCare.activeCreature.genome);
            break;
        //Load  save
        case 6:
            // Appends the loaded genomes to Root.fresh, assigning the Concat result back to it.
            Root.fresh=Root.fresh.Concat(GenomeStore.loadGenome());
            break;
        case 7:dinfo=!dinfo;
            
            break;
        case 8:
            GameObject s=null;
                
             // Saves only when the level has run for more than 300 seconds; the scene switch
             // happens either way.
             if(Time.timeSinceLevelLoad>300){
                saveGenome();
                                     
                 }
               s=GameObject.Find("settings");
    		    // The settings object is destroyed before the menu scene loads.
    		    Object.DestroyImmediate(s);
    		    Application.LoadLevel("menu");
            break;    
    }}
    tool = -1;
    }
    
    
    /// <summary>
    /// Restarts the training scene with the current population. genopool and fresh are combined
    /// into main_menu's choseng, and the static cont flag is set before trainground is loaded.
    /// </summary>
    public void reload()
{
	
	GameObject s= GameObject.Find("settings");
	main_menu settings=null;
   settings=(main_menu)s.GetComponent("main_menu");
   main_menu.cont=true;
   
   settings.choseng = Root.genopool.Concat(Root.fresh);
   
    Application.LoadLevel("trainground");
}
	public void Update() {
    	// 604800 seconds is seven days of uninterrupted running in the training scene.
    	if(Time.timeSinceLevelLoad>604800){
    	 if(Application.loadedLevelName=="trainground"){
    	
		    	Application.Quit();
		    	saveGenome();
		    	
		    	reload();
			
    		}
    	}
     }
}
