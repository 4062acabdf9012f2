/*
 * Lets the user browse the saved genome library, either one creature at a time or as a grid of
 * related genomes, mark genomes, and start evolution from them. Awake loads the library from
 * GenomeStore into genopool with a parallel chosen flag array, spawns the environment skin and
 * shows the genome at cspect. Each toolbar press in OnGUI moves cspect, kills the shown creature
 * and spawns the next one through addC, which also makes it CreatureCare's active creature. Edits
 * stay in genopool until GenomeStore.saveChanges runs from the save, evolve or back buttons. The
 * revert button reloads the library from the store and clears all choices.
 */
using UnityEngine;
using UnityScript.Lang; 

[System.Serializable]
public class libraryBrowse : MonoBehaviour {
	public Transform[] enviskins;
	public Texture2D trashicon;
	public Texture2D evolicon;
	public Texture2D puticon;
	public Texture2D checkicon;
 	public Texture2D larrowicon;
 	public Texture2D rarrowicon;
 	public Texture2D saveicon;
 	public Texture2D loadicon;
 	public Texture2D recordicon;
 	public Texture2D stopicon;
 	public Texture2D infoicon;
 	public Texture2D backicon;
 	public int fontSize=10;
 	/// <summary>
 	/// A non-zero value switches browsing to strain mode, in which addStrain shows a group of
 	/// related genomes instead of a single one.
 	/// </summary>
 	int useStrains;
 	int tool = -1;
	public  GUIContent[] toolbarContent;
	/// <summary>
	/// The index into genopool that is shown, or that is passed to findStrain in strain mode.
	/// </summary>
	public int cspect=0;
	public Array genopool = new Array();
	public creaturecare CreatureCare;
	public videorecorder Recorder;
	public bool dinfo=false;
	public Array activeCreatures=new Array();
	public string infoText="";
	/// <summary>
	/// One flag per genopool entry, marking that genome for evolution. It is reallocated to the
	/// pool's length whenever the library is loaded.
	/// </summary>
	public bool[] chosen;
	public int SearchIndex;
	public camerafollow CameraFollower;
	public GUISkin skin;
    public GUISkin skinMobile;
    
  
	public Array strain = new Array();
	/// <summary>
	/// Size of the strain shown last, used to step back by the same amount.
	/// </summary>
	public int laststrainsize=0;
	/// <summary>
	/// Probability passed to GenomeEvolver.findStrain.
	/// </summary>
	private float strainprob=0.5f;
	
	public void Awake () {
		GameObject s=null;
		main_menu m=null;
		Transform ro=null;
		Genome g=null;
		
		  toolbarContent = new GUIContent[]{
            /*0*/new GUIContent(larrowicon,"show previous tested creature"),
            /*1*/new GUIContent(rarrowicon,"show next tested creature"),
             /*2*/new GUIContent(puticon,"Choose this creature for evolution"),
            /*3*/new GUIContent(evolicon,"start evolution from the chosen creatures"),
                      /*4*/new GUIContent(trashicon, "trash this creature"),
             /*5*/new GUIContent(saveicon,"save library changes"),
             /*6*/new GUIContent(loadicon,"revert library changes"),
              /*7*/new GUIContent(infoicon,"Show detailed creature info"),
            /*8*/new GUIContent(backicon,"Back to menu"),
        };
		CreatureCare=(creaturecare)transform.GetComponent(typeof(creaturecare));
		Recorder = (videorecorder)transform.GetComponent(typeof(videorecorder));
		
    	 s = GameObject.Find("settings");
    	 m = (main_menu)s.GetComponent("main_menu");
		
		// The environment prefab index comes from main_menu's static activeSkin, so enviskins must
		// have an entry at that index.
		CreatureCare.activeSkin=main_menu.activeSkin;
		   ro=(Transform)Instantiate(enviskins[CreatureCare.activeSkin],transform.position,transform.rotation);
		   CameraFollower=(camerafollow)GameObject.Find("aMain Camera").GetComponent(typeof(camerafollow));
		genopool = GenomeStore.loadGenome();
		chosen = new bool[genopool.length];
		
		if(useStrains!=0){addStrain();
		}else{g=(Genome)genopool[cspect]; addC(new Vector3(0,0,0),g);}
		
	}
	
	 public Creature addC (Vector3 pos,Genome g){
	 	Creature a=null;
	 	// Creatures spawn at height 150 above the requested x and z, so the y value of pos is
	 	// ignored.
	 	a=CreatureCare.addCreature(new Vector3(pos.x,150f,pos.z), Quaternion.identity, g, 10000);
		if(a.limbs!=null && a.limbs.Length>0){	CameraFollower.target = a.limbs[0];}
	
		// Fog is on only for genomes whose environment value is 1.
		if(a.genome.environment==1){RenderSettings.fog=true;}else{RenderSettings.fog=false;}
	   
	   a.show=1;
	   // The creature spawned last becomes the active one, and the navigation and trash buttons
	   // act on it.
	   CreatureCare.activeCreature=a;
	   
	   return a;
	 }	
	
	 public void addStrain(){
	 	Genome g=null;
	 	strain=GenomeEvolver.findStrain(genopool,cspect,strainprob);
	 	int v=0,v2=0;
	 	  // Creatures from the previous strain are killed only if their brain is non-null.
	 	  foreach(Creature a in activeCreatures){if(a.brain != null){ CreatureCare.killCreature(a);}}
		  
		activeCreatures.Clear();
		int ind=0;
				// Lays out up to 16 genomes on a 4 by 4 grid with x and z in -8, -4, 0 and 4. A
				// shorter strain leaves the later cells empty, and the creature spawned last
				// becomes active.
				for(v=-2;v<2;v++){
				for( v2=-2;v2<2;v2++){
					if(strain.length>ind){
					 g=(Genome)strain[ind]; 
		  
					
					activeCreatures.Add(addC(new Vector3(v*4f,0f,v2*4f),g));
					
					 ind++; 
					}
				}
			}
	 
	 }
	
	public void OnGUI(){

  		GUI.skin=skin;    	  	
        
        
       // Side length of one square toolbar button, reused for the check mark icon.
       int toolbarSquare=Screen.width/toolbarContent.Length;
	    if(dinfo&&CreatureCare.activeCreature.genome!=null)
        {
        	infoText=CreatureCare.getInfoText(CreatureCare.activeCreature)+"\n \n "+cspect+" library index";
        	
        	 GUI.Box(new Rect(Screen.width-fontSize*13-10,Screen.width/10+5, fontSize*13,fontSize*22), infoText);
        }
    
	tool = GUI.Toolbar (new Rect (0, 0, Screen.width, Screen.width/toolbarContent.Length), tool, toolbarContent); 
	
	if (!string.IsNullOrEmpty(GUI.tooltip)){GUI.Box(new Rect(10,Screen.width/10+5 ,GUI.tooltip.Length*8,25), GUI.tooltip);}
	
	 
	
	// The check mark in the bottom-right corner shows that the current genome is chosen.
	if(chosen[cspect]){GUI.DrawTexture(new Rect(Screen.width-10-toolbarSquare,Screen.height-10-toolbarSquare,toolbarSquare,toolbarSquare), checkicon,ScaleMode.ScaleToFit, true, 1.0f); }
	
	
	// Debug keys: p logs the stored PlayerPrefs entry for this index, o sets the current genome's
	// fitness to zero, and i adds 0.1 per OnGUI call while held.
	if(Input.GetKey("p")){Debug.Log(PlayerPrefs.GetString("c_"+cspect));}
	Genome g=null;
 	// The bounds check makes the o and i keys act only when cspect indexes an existing genome.
 	if(cspect<genopool.length){g = (Genome)genopool[cspect];
	 if(Input.GetKey("o")){g.fitness=0;}
	 if(Input.GetKey("i")){g.fitness+=0.1f;}
	}
	
	 switch (tool) { 
	 	case -1:
	 	
	 		break;
	    case 0:
			if(useStrains==0){  
					
					  // Single mode steps back one genome with wrap-around, so from index 0 it
					  // moves to the last.
					  cspect-=1;
					  if (cspect<0){cspect=genopool.length-1;}
					   if(CreatureCare.activeCreature.brain != null){ CreatureCare.killCreature(CreatureCare.activeCreature);}
						g = (Genome)genopool[cspect];
						
						addC(new Vector3(0,0,0),g);
		}else{
			// Strain mode steps back by the size of the strain shown last; a negative result wraps
			// to the last index.
			cspect-=laststrainsize;
			if (cspect<0){cspect=genopool.length-1;}
			 addStrain();
			 laststrainsize=strain.length;
		}
			break;
		
	    case 1: 
	   		 	if(useStrains==0){
	    					cspect+=1;
	   		    			if (cspect>genopool.length-1){cspect=0;}
	   		    			 if(CreatureCare.activeCreature.brain != null){ CreatureCare.killCreature(CreatureCare.activeCreature);}
							g = (Genome)genopool[cspect];
							
							addC(new Vector3(0,0,0),g);
	   		 	}else{
	   		 		   		 	// Steps forward past the current strain. For example, with 10
	   		 		   		 	// genomes, cspect 6 and a strain of 4, cspect becomes 10 and wraps
	   		 		   		 	// to 0.
	   		 		   		 	cspect+=strain.length;
							if (cspect>genopool.length-1){cspect=0;}
							 addStrain();
							 laststrainsize=strain.length;
	   		 	}
	   		 
				break; 
				
		case 2: 
				chosen[cspect] =!chosen[cspect];
				break;		
		// Saves the library first, then passes the chosen genomes to the training scene through
		// main_menu's choseng. If none are chosen, the strain around cspect is sent instead.
		case 3: //start Evolution
		 	main_menu settingscs=null;
			GenomeStore.saveChanges(genopool);
			 
			GameObject s= GameObject.Find("settings");
   			settingscs=(main_menu)s.GetComponent(typeof(main_menu));
			main_menu.cont=true;
		  	settingscs.choseng = new Array();
		  	for(SearchIndex=0;SearchIndex<genopool.length;SearchIndex++){if(chosen[SearchIndex]==true){settingscs.choseng.Add(genopool[SearchIndex]);}}
		  	if(settingscs.choseng.length==0){
		  		
		  		strain=GenomeEvolver.findStrain(genopool,cspect,strainprob);
		  		settingscs.choseng = strain;
		  	}
		   	Application.LoadLevel("trainground");
				break;	
		case 4: //trash this creature
				// The last remaining genome cannot be trashed, and nothing happens if the shown
				// creature has no brain.
				if(genopool.length>1)
				if(CreatureCare.activeCreature.brain != null){ 
					GenomeEvolver.removeFromPool(CreatureCare.activeCreature.genome,genopool);
					if(useStrains!=0){GenomeEvolver.removeFromPool(CreatureCare.activeCreature.genome,strain);}
					CreatureCare.killCreature(CreatureCare.activeCreature);
					
					// Shifts the chosen flags left from cspect so they stay aligned with genopool
					// after the removal.
					for(SearchIndex=cspect;SearchIndex<genopool.length;SearchIndex++){chosen[SearchIndex]=chosen[SearchIndex+1];}
					
					// In single mode, or when the strain has become empty, the view moves back one
					// genome, staying at 0 if already there.
					if((useStrains!=0 && strain.length==0) || useStrains==0){
					  if (cspect>0){cspect-=1;}
					  if (cspect<0){cspect=genopool.length-1;}
					   if(useStrains!=0){ addStrain();}else{
						g = (Genome)genopool[cspect];
					  	addC(new Vector3(0,0,0),g);
					  }
					}
					 
				}
				
				break;		
									
		case 5: GenomeStore.saveChanges(genopool);
				break;	
		// Reverts unsaved changes by reloading the library, which also clears every chosen flag.
		case 6:
			if(CreatureCare.activeCreature.brain != null){ CreatureCare.killCreature(CreatureCare.activeCreature);}
			genopool = GenomeStore.loadGenome();
			chosen = new bool[genopool.length];
			if(useStrains!=0){addStrain();}else{g=(Genome)genopool[cspect]; addC(new Vector3(0,0,0),g);}
			break;	
			
		case 7:dinfo=!dinfo;
			break;
					
		case 8:
			GameObject s2=null;
         	
			// Leaving the library saves changes before the settings object is destroyed and the
			// menu loads.
			GenomeStore.saveChanges(genopool);
              
               s2=GameObject.Find("settings");
    		    
    		   
    		    Object.DestroyImmediate(s2);
    		    Application.LoadLevel("menu");
				break;
      
		}	

     tool = -1;
	
	}
	
	public void Update(){
	}
  }
