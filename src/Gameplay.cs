/*
 * Runs one level of a truck-driving mission from the object that carries the truck's Rigidbody and
 * RCCCarControllerV2. Start reads the saved "Level" number, spawns that level's prefabs from
 * Resources, moves the truck to a start point, sets the countdown and may apply rain, night or
 * snow, which changes shared materials, the skybox, lighting and terrain layers. OnDestroy puts
 * the materials and terrain layers back. Trigger callbacks drive play: parking long enough in a
 * parking zone freezes the truck for loading, and four soldiers or a 3 s cargo wait free it again.
 * Door zones open gates once loading is done, and the end point, a bomb, the GameOver zone or the
 * countdown reaching zero end the level; the countdown only starts when OnStartBtnClick runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs a Rigidbody and an RCCCarControllerV2 on the same object, since both are fetched with
/// GetComponent on every freeze and release. It also needs direct children named "Rain" and "Snow"
/// for the weather routines.
/// </summary>
public class Gameplay : MonoBehaviour {

    /// <summary>
    /// Filled by name at the end of Start, after the level prefabs have been spawned, so gates that
    /// come from those prefabs can be found. Each one pairs with the trigger tag Door, Door2, Door3
    /// or Door4.
    /// </summary>
    GameObject Door, Door2, Door3, Door4;
    /// <summary>
    /// Start reads StartPoints at indexes 0 to 3, so the array needs at least four entries. Level 1
    /// reads none of them and leaves the truck where the scene placed it.
    /// </summary>
    public GameObject[] StartPoints, SittingSoldiers;
    /// <summary>
    /// soldierIndex starts at -1 so the first soldier pre-increments it to slot 0 of
    /// SittingSoldiers. The fourth soldier makes it 3 and releases the truck, so SittingSoldiers
    /// needs at least four entries.
    /// </summary>
    int soldierIndex = -1, zoneSteps;
    /// <summary>
    /// RccCam and TruckCam are always swapped together: the truck camera while the truck is frozen
    /// for loading, and the driving camera once it is released.
    /// </summary>
    public GameObject RccCam, TruckCam, LevelComplete, LevelFail, TurnText, HeliLight, StopPanel, StartPanel;
    public GameObject Truck, FireBall, Cargo1, Cargo2, Cargo3;
    /// <summary>
    /// Starts false, so gates stay shut until the fourth soldier boards or CargoTime finishes. No
    /// shown code sets it back to false.
    /// </summary>
    bool DoorCanBeOpen;
    /// <summary>
    /// Seconds left on the countdown. Start sets it per level: 200 for levels 1 to 5, 180 for
    /// levels 6 to 15 and 160 for levels 16 to 20. A saved level outside 1 to 20 leaves it at 0.
    /// </summary>
    int time;
    public Text TimeText,ScoreText;
    public Material SnowSky,RainySky,NightSky,SoldierMat;
    public Texture SoldierBrownTex,DirtRoadTex,NightRoadTex,SnowRoadTex, SnowTreeTex, TreeTrunkTex;
    public Light DirLight;
    public Terrain trn;
    /// <summary>
    /// Each texture here becomes one terrain layer in SnowSeen, in the same order.
    /// </summary>
    public Texture2D[] SnowTexture;
    /// <summary>
    /// These are shared material assets, so a texture set on them in one level would carry into the
    /// next scene unless OnDestroy put it back.
    /// </summary>
    public Material Road,Trees, TreeTrunk;
    /// <summary>
    /// The materials and the terrain data are assets shared by every scene. What they held before
    /// this level set its textures is kept here and put back in OnDestroy.
    /// </summary>
    Texture roadTex, treesTex, treeTrunkTex, soldierTex;
    /// <summary>
    /// Holds the same TerrainData asset that SnowSeen writes to through trn, so OnDestroy can
    /// restore the layers on it.
    /// </summary>
    TerrainData terrainData;
    /// <summary>
    /// The terrain layers as they were before SnowSeen replaced them.
    /// </summary>
    SplatPrototype[] splatPrototypes;
    /// <summary>
    /// These static flags are assigned by the level's LevelResources prefab as it awakes. Being
    /// static, they keep their values across scene reloads until something else changes them.
    /// </summary>
    public static bool SoldierBool, Cargo1Bool, Cargo2Bool, Cargo3Bool;
    /// <summary>
    /// Reads the original textures and terrain layers before any level branch changes them. If the
    /// level setup ran first, OnDestroy would "restore" the level's own textures.
    /// </summary>
    private void Start()
    {
        roadTex = Road.GetTexture("_MainTex");
        treesTex = Trees.GetTexture("_MainTex");
        treeTrunkTex = TreeTrunk.GetTexture("_MainTex");
        soldierTex = SoldierMat.GetTexture("_MainTex");
        terrainData = trn.terrainData;
        splatPrototypes = terrainData.splatPrototypes;
        Analytics.StartLevel();
       
        // A saved "Sound" of 1 mutes all audio and 0 sets full volume. Any other value leaves the
        // listener volume unchanged.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.volume = 0;
        }
        else if (PlayerPrefs.GetInt("Sound") == 0)
        {
            AudioListener.volume = 1;
        }




        // The tree prefab is spawned for every level, before the per-level branch.
        Instantiate(Resources.Load("Trees"));
        // Picks the level setup from the saved "Level" number. Each branch spawns base, resource,
        // parking, end point, turn sign and turn collider prefabs by name, then sets the time and,
        // from level 6 on, the weather. A number outside 1 to 20 matches no branch, so only the
        // trees are spawned.
        if (PlayerPrefs.GetInt("Level") == 1)
        {
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            
            Instantiate(Resources.Load("Level1Resources"));
           
            Instantiate(Resources.Load("ParkingBaseOne"));
           
            Instantiate(Resources.Load("EndPointBase2"));
          
            Instantiate(Resources.Load("TurnSign"));
           
            Instantiate(Resources.Load("RoadTurnColliders"));

           
            // Level 1 keeps the truck's scene position and rotation, unlike every other branch.
            time = 200;

        }
        else if (PlayerPrefs.GetInt("Level") == 2)
        {

            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
           
            // The start point's world position is written into localPosition, which puts the truck
            // on the point when its transform has no parent.
            transform.localPosition = StartPoints[1].transform.position;
            transform.localRotation = StartPoints[1].transform.rotation;
            // Spawning the resources prefab runs its Awake during Instantiate, which sets the
            // static mission flags before any parking zone is reached.
            Instantiate(Resources.Load("Level1Resources"));

            Instantiate(Resources.Load("ParkingBaseTwo"));
            
            Instantiate(Resources.Load("EndPointBase1"));
            
            Instantiate(Resources.Load("TurnSign2"));
            
            Instantiate(Resources.Load("RoadTurnColliders2"));
           
            // Level 2 parks at ParkingBaseTwo, so its OnTriggerStay branch is the ParkingBase2
            // one.
            time = 200;

        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {

            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            Instantiate(Resources.Load("MilitaryBaseFour"));
            transform.localPosition = StartPoints[2].transform.position;
            transform.localRotation = StartPoints[2].transform.rotation;
            
            Instantiate(Resources.Load("ParkingBaseThree"));
            Instantiate(Resources.Load("Level3Resources"));
            Instantiate(Resources.Load("EndPointBase4"));
            Instantiate(Resources.Load("TurnSign"));
            Instantiate(Resources.Load("RoadTurnColliders"));
           

            // Levels 3 and 4 use bases three and four and the Level3Resources prefab instead of
            // Level1Resources.
            time = 200;

        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {

           
            Instantiate(Resources.Load("MilitaryBaseThree"));
            Instantiate(Resources.Load("MilitaryBaseFour"));
            transform.localPosition = StartPoints[3].transform.position;
            transform.localRotation = StartPoints[3].transform.rotation;
           
            Instantiate(Resources.Load("Level3Resources"));
            Instantiate(Resources.Load("ParkingBaseFour"));
           
            Instantiate(Resources.Load("EndPointBase3"));
        
            Instantiate(Resources.Load("TurnSign2"));
           
            Instantiate(Resources.Load("RoadTurnColliders2"));
            

            time = 200;

        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {

            Instantiate(Resources.Load("MilitaryBaseOne"));
           
            Instantiate(Resources.Load("MilitaryBaseFour"));
            // Level 5 starts at StartPoints[0] with Level5Resources, the same resources prefab
            // that level 6 uses.
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level5Resources"));
           
            Instantiate(Resources.Load("ParkingBaseOne"));
          
            Instantiate(Resources.Load("EndPointBase4"));
           
            Instantiate(Resources.Load("TurnSign2"));
            
            Instantiate(Resources.Load("RoadTurnColliders2"));
            

            time = 200;

        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {

          
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseFour"));
            transform.localPosition = StartPoints[3].transform.position;
            transform.localRotation = StartPoints[3].transform.rotation;
            
            Instantiate(Resources.Load("Level5Resources"));
            
            Instantiate(Resources.Load("ParkingBaseFour"));
           
            Instantiate(Resources.Load("EndPointBase1"));
          
            Instantiate(Resources.Load("MiltaryCheckPost"));
            
            Instantiate(Resources.Load("TurnSign"));

            Instantiate(Resources.Load("RoadTurnColliders"));
            // Levels 6 to 10 use rain. This starts the lightning loop, switches the sky, turns on
            // the Rain child and gives the soldier material the brown texture.
            RainSeen();
            
            // From level 6 the countdown drops from 200 to 180 seconds.
            time = 180;
            // Changes the shared road material, so every object using it shows the dirt road until
            // OnDestroy puts back the texture saved in Start.
            Road.SetTexture("_MainTex", DirtRoadTex);
        }
        else if (PlayerPrefs.GetInt("Level") == 7)
        {

            
            Instantiate(Resources.Load("MilitaryBaseFour"));

            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[3].transform.position;
            transform.localRotation = StartPoints[3].transform.rotation;
            
            Instantiate(Resources.Load("Level7Resources"));
            
            Instantiate(Resources.Load("ParkingBaseFour"));
           
            Instantiate(Resources.Load("EndPointBase2"));
          
            Instantiate(Resources.Load("TurnSign2"));
            
            Instantiate(Resources.Load("RoadTurnColliders2"));
            RainSeen();
            
            time = 180;
            Road.SetTexture("_MainTex", DirtRoadTex);
        }
        else if (PlayerPrefs.GetInt("Level") == 8)
        {

            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level8Resources"));
            
            Instantiate(Resources.Load("ParkingBaseOne"));
           
            Instantiate(Resources.Load("EndPointBase3"));
           
            Instantiate(Resources.Load("TurnSign"));
            
            Instantiate(Resources.Load("RoadTurnColliders"));
            RainSeen();
            
            time = 180;
            Road.SetTexture("_MainTex", DirtRoadTex);
        }
        else if (PlayerPrefs.GetInt("Level") == 9)
        {

            
            Instantiate(Resources.Load("MilitaryBaseOne"));
          
            // Level 9 spawns Base2WarSeen in the slot where levels 1 and 2 spawn MilitaryBaseTwo.
            Instantiate(Resources.Load("Base2WarSeen"));
            transform.localPosition = StartPoints[0].transform.position;

            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level1Resources"));
            
            Instantiate(Resources.Load("ParkingBaseOne"));
            
            Instantiate(Resources.Load("EndPointBase2"));
            
            Instantiate(Resources.Load("TurnSign"));
           
            Instantiate(Resources.Load("RoadTurnColliders"));
            
            RainSeen();
            time = 180;
            Road.SetTexture("_MainTex", DirtRoadTex);
        }
        else if (PlayerPrefs.GetInt("Level") == 10)
        {

            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            // Level 10 spawns Base4WarSeen alongside bases two and three.
            Instantiate(Resources.Load("Base4WarSeen"));
            transform.localPosition = StartPoints[1].transform.position;
            transform.localRotation = StartPoints[1].transform.rotation;
            
            Instantiate(Resources.Load("Level7Resources"));
            
            Instantiate(Resources.Load("ParkingBaseTwo"));

            Instantiate(Resources.Load("EndPointBase4"));
            Instantiate(Resources.Load("TurnSign"));
            
            Instantiate(Resources.Load("RoadTurnColliders"));
            RainSeen();
            time = 180;
            Road.SetTexture("_MainTex", DirtRoadTex);
        }
        else if (PlayerPrefs.GetInt("Level") == 11)
        {

            
            Instantiate(Resources.Load("MilitaryBaseThree"));
           
            Instantiate(Resources.Load("MilitaryBaseFour"));
           
            Instantiate(Resources.Load("MilitaryBaseOne"));
          
            Instantiate(Resources.Load("MiltaryCheckPost"));
            transform.localPosition = StartPoints[2].transform.position;
            transform.localRotation = StartPoints[2].transform.rotation;

            Instantiate(Resources.Load("Level11Resources"));

            Instantiate(Resources.Load("ParkingBaseThree"));

            Instantiate(Resources.Load("EndPointBase1"));
            Instantiate(Resources.Load("TurnSign"));
           
            Instantiate(Resources.Load("RoadTurnColliders"));

            // Levels 11 to 15 are night levels. Each turns on HeliLight as well as calling
            // NightSeen, which switches off the directional light.
            HeliLight.SetActive(true);
            time = 180;
            NightSeen();
            // The night road texture goes on the same shared road material, and OnDestroy restores
            // it as well.
            Road.SetTexture("_MainTex", NightRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 12)
        {
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseFour"));
            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MiltaryCheckPost"));
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level11Resources"));
         
            Instantiate(Resources.Load("ParkingBaseOne"));
            
            Instantiate(Resources.Load("EndPointBase3"));
            
            Instantiate(Resources.Load("TurnSign2"));
         
            Instantiate(Resources.Load("RoadTurnColliders2"));

            HeliLight.SetActive(true);
            time = 180;
            NightSeen();
            Road.SetTexture("_MainTex", NightRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 13)
        {

            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level1Resources"));
            
            Instantiate(Resources.Load("ParkingBaseOne"));
            
            Instantiate(Resources.Load("EndPointBase2"));
           
            Instantiate(Resources.Load("TurnSign"));
            
            Instantiate(Resources.Load("RoadTurnColliders"));

            HeliLight.SetActive(true);
            time = 180;
            NightSeen();
            Road.SetTexture("_MainTex", NightRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 14)
        {


            
           
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            transform.localPosition = StartPoints[1].transform.position;
            transform.localRotation = StartPoints[1].transform.rotation;
             
            Instantiate(Resources.Load("Level1Resources"));
        
            Instantiate(Resources.Load("ParkingBaseTwo"));
           
            Instantiate(Resources.Load("EndPointBase1"));
          
            Instantiate(Resources.Load("TurnSign2"));
           
            Instantiate(Resources.Load("RoadTurnColliders2"));

            
            HeliLight.SetActive(true);
            time = 180;
            NightSeen();
            Road.SetTexture("_MainTex", NightRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 15)
        {

            
            Instantiate(Resources.Load("MilitaryBaseFour"));
          
            Instantiate(Resources.Load("MilitaryBaseThree"));
          
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[3].transform.position;
            transform.localRotation = StartPoints[3].transform.rotation;
            
            Instantiate(Resources.Load("Level7Resources"));
           
            Instantiate(Resources.Load("ParkingBaseFour"));
           
            Instantiate(Resources.Load("EndPointBase2"));
           
            Instantiate(Resources.Load("TurnSign2"));
           
            Instantiate(Resources.Load("RoadTurnColliders2"));

            
            HeliLight.SetActive(true);
            time = 180;
            NightSeen();
            Road.SetTexture("_MainTex", NightRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 16)
        {

            
            Instantiate(Resources.Load("MilitaryBaseFour"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));

            transform.localPosition = StartPoints[1].transform.position;
            transform.localRotation = StartPoints[1].transform.rotation;
            
            Instantiate(Resources.Load("Level7Resources"));

            Instantiate(Resources.Load("ParkingBaseTwo"));
           
            Instantiate(Resources.Load("EndPointBase4"));
            Instantiate(Resources.Load("TurnSign"));
            Instantiate(Resources.Load("RoadTurnColliders"));

            time = 180;
            // Levels 16 to 20 are snow levels. They change the shared tree and trunk materials
            // here, and OnDestroy restores them.
            Trees.SetTexture("_MainTex", SnowTreeTex);
            TreeTrunk.SetTexture("_MainTex", TreeTrunkTex);

            // Replaces all terrain layers with the snow textures and turns on the Snow child.
            SnowSeen();
            Road.SetTexture("_MainTex", SnowRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 17)
        {


            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseFour"));
            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            transform.localPosition = StartPoints[1].transform.position;
            transform.localRotation = StartPoints[1].transform.rotation;

            
            Instantiate(Resources.Load("Level17Resources"));

            Instantiate(Resources.Load("ParkingBaseTwo"));
           
            Instantiate(Resources.Load("EndPointBase1"));
            
            Instantiate(Resources.Load("MiltaryCheckPost"));
            
            Instantiate(Resources.Load("TurnSign"));
           
            Instantiate(Resources.Load("RoadTurnColliders"));
            Trees.SetTexture("_MainTex", SnowTreeTex);
            TreeTrunk.SetTexture("_MainTex", TreeTrunkTex);

            // Levels 17 to 20 get 160 seconds, the shortest countdown.
            time = 160;
            SnowSeen();
            Road.SetTexture("_MainTex", SnowRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 18)
        {


            
            Instantiate(Resources.Load("MilitaryBaseOne"));

            Instantiate(Resources.Load("MilitaryBaseFour"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            // Level 18 uses the snow variant of the base-two war prefab alongside three regular
            // bases.
            Instantiate(Resources.Load("Base2WarSeenSnow"));
           
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;


            Instantiate(Resources.Load("Level17Resources"));
            
            Instantiate(Resources.Load("ParkingBaseOne"));
            
            Instantiate(Resources.Load("EndPointBase2"));
            
            Instantiate(Resources.Load("MiltaryCheckPost"));
            
            Instantiate(Resources.Load("TurnSign2"));
           
            Instantiate(Resources.Load("RoadTurnColliders2"));
            Trees.SetTexture("_MainTex", SnowTreeTex);
            TreeTrunk.SetTexture("_MainTex", TreeTrunkTex);

            time = 160;
            SnowSeen();
            Road.SetTexture("_MainTex", SnowRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 19)
        {

            
            Instantiate(Resources.Load("MilitaryBaseFour"));
           
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[3].transform.position;
            transform.localRotation = StartPoints[3].transform.rotation;
            
            Instantiate(Resources.Load("Level19Resources"));
           
            Instantiate(Resources.Load("ParkingBaseFour"));
           
            Instantiate(Resources.Load("EndPointBase1"));
           
            Instantiate(Resources.Load("TurnSign2"));
            
            Instantiate(Resources.Load("RoadTurnColliders2"));
            Trees.SetTexture("_MainTex", SnowTreeTex);
            TreeTrunk.SetTexture("_MainTex", TreeTrunkTex);

            time = 160;
            SnowSeen();
            Road.SetTexture("_MainTex", SnowRoadTex);

        }
        else if (PlayerPrefs.GetInt("Level") == 20)
        {


            
            Instantiate(Resources.Load("MilitaryBaseOne"));
            
            Instantiate(Resources.Load("Base4WarSeen"));
            
            Instantiate(Resources.Load("MilitaryBaseThree"));
            
            Instantiate(Resources.Load("MilitaryBaseTwo"));
            transform.localPosition = StartPoints[0].transform.position;
            transform.localRotation = StartPoints[0].transform.rotation;
            
            Instantiate(Resources.Load("Level19Resources"));
           
            Instantiate(Resources.Load("ParkingBaseOne"));
            
            Instantiate(Resources.Load("EndPointBase4"));
            
            Instantiate(Resources.Load("TurnSign"));
            Trees.SetTexture("_MainTex", SnowTreeTex);
            TreeTrunk.SetTexture("_MainTex", TreeTrunkTex);
            Instantiate(Resources.Load("RoadTurnColliders"));

            time = 160;
            SnowSeen();
            Road.SetTexture("_MainTex", SnowRoadTex);

        }

        // Looked up only after every prefab above exists. A name that matches nothing leaves the
        // field null.
        Door = GameObject.Find("Gate");
        Door2 = GameObject.Find("Gate2");
        Door3 = GameObject.Find("Gate3");
        Door4 = GameObject.Find("Gate4");
        // The top-left banner stays up during play, and every level end removes it.
        AdsScript.ShowTopLeftBanner();
    }

    /// <summary>
    /// Undoes the material and terrain changes made in Start and the weather routines. The skybox
    /// and ambient settings are per scene, so they are not reset here.
    /// </summary>
    void OnDestroy()
    {
        Road.SetTexture("_MainTex", roadTex);
        Trees.SetTexture("_MainTex", treesTex);
        TreeTrunk.SetTexture("_MainTex", treeTrunkTex);
        SoldierMat.SetTexture("_MainTex", soldierTex);
        // Writes back the array saved in Start, replacing the snow layers that SnowSeen may have
        // set.
        terrainData.splatPrototypes = splatPrototypes;
    }

    /// <summary>
    /// Reacts to the tag of the collider the truck enters, and only the first matching branch runs.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Soldier"))
        {
            Debug.Log("Soldier");
            // Destroying the soldier stops it from triggering again. The next free seat in
            // SittingSoldiers is then shown, so soldiers fill seats in array order.
            Destroy(other.gameObject);
            soldierIndex++;
            SittingSoldiers[soldierIndex].SetActive(true);
            // The fourth soldier undoes the freeze from the parking zone. It clears all
            // constraints, turns the car controller back on, hides the stop panel, switches to the
            // driving camera and lets gates open.
            if (soldierIndex == 3)
            {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                GetComponent<RCCCarControllerV2>().enabled = true;
                StopPanel.SetActive(false);
                TruckCam.SetActive(false);
                RccCam.SetActive(true);
                DoorCanBeOpen = true;
            }
           
        }

        else if (other.gameObject.CompareTag("Door"))
        {
            // Until loading is done, entering a gate zone does nothing. The gate still gets its
            // close flag on exit.
            if (DoorCanBeOpen)
            {
                // Clears the close flag before raising the open flag, so the gate's Animator never
                // sees both set.
                Door.GetComponent<Animator>().SetBool("DoorCloseAnim", false);
                Door.GetComponent<Animator>().SetBool("DoorOpenAnim", true);
            }
        }

        else if (other.gameObject.CompareTag("Door2"))
        {
            if (DoorCanBeOpen)
            {
                Door2.GetComponent<Animator>().SetBool("DoorCloseAnim", false);
                Door2.GetComponent<Animator>().SetBool("DoorOpenAnim", true);
            }
        }

        else if (other.gameObject.CompareTag("Door3"))
        {
            if (DoorCanBeOpen)
            {
                Door3.GetComponent<Animator>().SetBool("DoorCloseAnim", false);
                Door3.GetComponent<Animator>().SetBool("DoorOpenAnim", true);
            }
        }

        else if (other.gameObject.CompareTag("Door4"))
        {
            if (DoorCanBeOpen)
            {
                Door4.GetComponent<Animator>().SetBool("DoorCloseAnim", false);
                Door4.GetComponent<Animator>().SetBool("DoorOpenAnim", true);
            }
        }

        

        else if (other.gameObject.CompareTag("EndPoint"))
        {

            // Moves the saved level forward before the win panel appears, so a later reload of the
            // scene starts the next level.
            UnlockLevels();
            // The score is double the seconds left; for example, 137 s left scores 274.
            ScoreText.text = (time * 2).ToString();
            LevelComplete.SetActive(true);
            AdsScript.RemoveTopLeftBanner();
            AdsScript.ShowAdOnLevelCompleteOrPause();
            AdsScript.ShowBottomRightBanner();
            AdsScript.ShowTopRightBanner();
            // Slows the game to a thousandth of normal speed instead of stopping it. Scaled waits
            // keep running very slowly: TimeLeft's 1 s tick now takes about 1000 real seconds.
            Time.timeScale = 0.001f;
            // Every level end mutes audio this way, whatever the "Sound" preference says.
            AudioListener.volume = 0;
        }

        else if (other.gameObject.CompareTag("TurnCollider"))
        {
            // The turn collider is destroyed so each turn message shows only once.
            Destroy(other.gameObject);
            StartCoroutine("ShowTurnText");
        }
        else if (other.gameObject.CompareTag("bomb"))
        {
            print("dhamaka");
            FireBall.SetActive(true);
            // Position is frozen but rotation stays free, and the controller is turned off so the
            // player can no longer drive.
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
            GetComponent<RCCCarControllerV2>().enabled = false;
            // The fail panel waits 2 s so the fireball can be seen first.
            StartCoroutine(BombFail());
        }
        else if (other.gameObject.CompareTag("GameOver") || other.gameObject.tag.StartsWith("ParkingBase"))
        {
            // Each parking zone and the GameOver zone counts its steps from the truck's entry.
            zoneSteps = 0;
        }
    }

    /// <summary>
    /// Uses the same fail steps as the GameOver zone and the countdown, but after a 2 s wait in
    /// scaled time.
    /// </summary>
    IEnumerator BombFail()
    {
       
        yield return new WaitForSeconds(2.0f);
        LevelFail.SetActive(true);
        AdsScript.RemoveTopLeftBanner();
        AdsScript.ShowAdOnLevelFail();
        AdsScript.ShowBottomRightBanner();
        AdsScript.ShowTopRightBanner();
        Time.timeScale = 0.001f;
        AudioListener.volume = 0;
    }

    /// <summary>
    /// Closes the gate matching the tag on any exit, whether or not DoorCanBeOpen is set. It clears
    /// the open flag before raising the close flag.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Door"))
        {
            Debug.Log("Exit");
            Door.GetComponent<Animator>().SetBool("DoorOpenAnim", false);
            Door.GetComponent<Animator>().SetBool("DoorCloseAnim", true);
        }

        else if (other.gameObject.CompareTag("Door2"))
        {
            Debug.Log("Exit");
            Door2.GetComponent<Animator>().SetBool("DoorOpenAnim", false);
            Door2.GetComponent<Animator>().SetBool("DoorCloseAnim", true);
        }

        else if (other.gameObject.CompareTag("Door3"))
        {
            Debug.Log("Exit");
            Door3.GetComponent<Animator>().SetBool("DoorOpenAnim", false);
            Door3.GetComponent<Animator>().SetBool("DoorCloseAnim", true);
        }

        else if (other.gameObject.CompareTag("Door4"))
        {
            Debug.Log("Exit");
            Door4.GetComponent<Animator>().SetBool("DoorOpenAnim", false);
            Door4.GetComponent<Animator>().SetBool("DoorCloseAnim", true);
        }
    }

    /// <summary>
    /// OnTriggerStay fires once per physics step for as long as the truck overlaps a zone, and
    /// zoneSteps counts the steps before this one. The parking zones need zoneSteps above 25, so the
    /// 27th step loads, about 0.54 s at Unity's default 0.02 s fixed step. OnTriggerEnter sets
    /// zoneSteps back to 0 as the truck enters a zone.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // The four parking branches differ only in which soldiers prefab they spawn. In each, the
        // chosen load freezes the truck's position, turns off driving, destroys the zone, shows
        // the truck camera and the stop panel, then spawns soldiers or shows a cargo.
        if (other.gameObject.CompareTag("ParkingBase1" ))
        {
            if (zoneSteps > 25)
            {
                
                // Only the first set flag counts, checked in the order Soldier, Cargo1, Cargo2,
                // Cargo3. If none is set, nothing loads and zoneSteps keeps climbing while the truck
                // stays parked.
                if (SoldierBool)
                {
                    // Freezing before the load keeps the truck still while soldiers board or cargo
                    // loads.
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    // Destroying the zone ends OnTriggerStay for it, so each parking zone loads at
                    // most once.
                    Destroy(other.gameObject);
                    // After spawning the soldiers nothing here releases the truck. It stays frozen
                    // until OnTriggerEnter counts the fourth soldier.
                    Instantiate(Resources.Load("SoldiersBase1"));
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                }
                else if(Cargo1Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo1.SetActive(true);
                    // Cargo needs no pickup, so CargoTime frees the truck after a fixed wait.
                    StartCoroutine(CargoTime());
                }
                else if(Cargo2Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo2.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo3Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo3.SetActive(true);
                    StartCoroutine(CargoTime());

                }

            }

            // Still counted on the step that loads, even though the zone object was just
            // destroyed.
            zoneSteps++;
        }
        else if (other.gameObject.CompareTag("ParkingBase2"))
        {
            // Same as ParkingBase1, except that it spawns SoldiersBase2.
            if (zoneSteps > 25)
            {
                
                if (SoldierBool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    Instantiate(Resources.Load("SoldiersBase2"));
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                }
                else if(Cargo1Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo1.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo2Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo2.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo3Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo3.SetActive(true);
                    StartCoroutine(CargoTime());

                }
            }
            zoneSteps++;
        }
        else if (other.gameObject.CompareTag("ParkingBase3"))
        {

            // Same as ParkingBase1, except that it spawns SoldiersBase3.
            if (zoneSteps > 25)
            {
                
                if (SoldierBool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    Instantiate(Resources.Load("SoldiersBase3"));
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                }
                else if(Cargo1Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo1.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo2Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo2.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo3Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo3.SetActive(true);
                    StartCoroutine(CargoTime());

                }
            }
            zoneSteps++;
        }
        else if (other.gameObject.CompareTag("ParkingBase4"))
        {


            // Same as ParkingBase1, except that it spawns SoldiersBase4.
            if (zoneSteps > 25)
            {
                
                if (SoldierBool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    Instantiate(Resources.Load("SoldiersBase4"));
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                }
                else if(Cargo1Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo1.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo2Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo2.SetActive(true);
                    StartCoroutine(CargoTime());
                }
                else if(Cargo3Bool)
                {
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                    GetComponent<RCCCarControllerV2>().enabled = false;
                    Destroy(other.gameObject);
                    RccCam.SetActive(false);
                    TruckCam.SetActive(true);
                    StopPanel.SetActive(true);
                    Cargo3.SetActive(true);
                    StartCoroutine(CargoTime());

                }
            }
            zoneSteps++;
        }

        else if (other.gameObject.CompareTag("GameOver"))
        {
            // The GameOver zone needs zoneSteps above 100, so the 102nd step, about 2 s at the
            // default fixed step.
            if (zoneSteps > 100)
            {
                // This zone is not destroyed, so while the truck stays inside, the fail steps
                // repeat on every later physics step.
                LevelFail.SetActive(true);
                AdsScript.RemoveTopLeftBanner();
                AdsScript.ShowAdOnLevelFail();
                AdsScript.ShowBottomRightBanner();
                AdsScript.ShowTopRightBanner();
                Time.timeScale = 0.001f;
                AudioListener.volume = 0;
            }

            zoneSteps++;
        }
    }

    /// <summary>
    /// Releases the truck 3 s after a cargo load, measured in scaled time. It does the same release
    /// steps as the fourth soldier, including letting gates open.
    /// </summary>
    IEnumerator CargoTime()
    {
        yield return new WaitForSeconds(3f);
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        GetComponent<RCCCarControllerV2>().enabled = true;
        StopPanel.SetActive(false);
        TruckCam.SetActive(false);
        RccCam.SetActive(true);
        DoorCanBeOpen = true;
    }

    /// <summary>
    /// Runs from OnStartBtnClick until the object is destroyed. Each tick subtracts one second and
    /// shows the new value: a 200 s level shows 199 after the first second and fails on tick 200.
    /// </summary>
    IEnumerator TimeLeft()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            time -= 1;
            TimeText.text = time.ToString();
            // The fail steps run only on the tick that reaches exactly 0. The loop keeps ticking
            // afterwards, under the slowed time scale.
            if (time == 0)
            {
                LevelFail.SetActive(true);
                AdsScript.RemoveTopLeftBanner();
                AdsScript.ShowAdOnLevelFail();
                AdsScript.ShowBottomRightBanner();
                AdsScript.ShowTopRightBanner();
                Time.timeScale = 0.001f;
                AudioListener.volume = 0;
            }
        }
    }

    /// <summary>
    /// Darkens the scene by setting the night skybox, lowering ambient intensity to 0.3 and
    /// switching the directional light off. The callers turn on HeliLight themselves.
    /// </summary>
    void NightSeen()
    {
        RenderSettings.skybox = NightSky;
        RenderSettings.ambientIntensity = 0.3f;
        DirLight.intensity = 0;
    }
    /// <summary>
    /// Unlike the night and snow routines, this leaves DirLight to the lightning loop it starts.
    /// </summary>
    void RainSeen()
    {

        // Started by name, so StopCoroutine("SkyLightEffect") could end it. Otherwise it runs
        // until this object is destroyed.
        StartCoroutine("SkyLightEffect");
        RenderSettings.skybox = RainySky;
        RenderSettings.ambientIntensity = 0.5f;
        // transform.Find looks only at direct children for a plain name, so the Rain object must
        // sit right under the truck.
        transform.Find("Rain").gameObject.SetActive(true);
        // Changes the shared soldier material, and OnDestroy puts back the texture saved in Start.
        SoldierMat.SetTexture("_MainTex", SoldierBrownTex);

    }

    /// <summary>
    /// Builds one new terrain layer per entry in SnowTexture, with default settings apart from the
    /// texture. Three textures give three layers, in array order.
    /// </summary>
    void SnowSeen()
    {
        SplatPrototype[] tex = new SplatPrototype[SnowTexture.Length];

        for (int i = 0; i < SnowTexture.Length; i++)
        {
            tex[i] = new SplatPrototype();
            tex[i].texture = SnowTexture[i];

        }

        // Replaces the whole layer array on the terrain's data asset. Start saved the old array,
        // and OnDestroy writes it back.
        trn.terrainData.splatPrototypes = tex;
        RenderSettings.skybox = SnowSky;
        RenderSettings.ambientIntensity = 1f;
        DirLight.intensity = 1.5f;
        // Like Rain, the Snow object must be a direct child.
        transform.Find("Snow").gameObject.SetActive(true);
    }

    /// <summary>
    /// Flashes the directional light from 2.5 to 2 to 1.5. The cycle repeats every 10.6 s (0.3 +
    /// 0.3 + 10) of scaled time.
    /// </summary>
    IEnumerator SkyLightEffect()
    {
        while (true)
        {
            DirLight.intensity = 2.5f;
            yield return new WaitForSeconds(0.3f);
            DirLight.intensity = 2f;
            yield return new WaitForSeconds(0.3f);
            DirLight.intensity = 1.5f;
            yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// A second turn within 2 s starts another copy. The first copy then hides the text early, when
    /// its own wait ends.
    /// </summary>
    IEnumerator ShowTurnText()
    {
        TurnText.SetActive(true);
        yield return new WaitForSeconds(2f);
        TurnText.SetActive(false);
    }


    /// <summary>
    /// Levels 1 to 19 set the saved "Level" to the next number and store "T" under that level's
    /// unlock key, so level 7 becomes 8 with "LevelEightUnlock". Level 20 and any other value
    /// change nothing.
    /// </summary>
    void UnlockLevels()
    {
        if (PlayerPrefs.GetInt("Level") == 1)
        {
            PlayerPrefs.SetInt("Level", 2);
            PlayerPrefs.SetString("LevelTwoUnlock", "T");
            Debug.Log("unlock2");
            Debug.Log("in level 2 unlock");
        }
        else if (PlayerPrefs.GetInt("Level") == 2)
        {
            PlayerPrefs.SetInt("Level", 3);
            PlayerPrefs.SetString("LevelThreeUnlock", "T");
            Debug.Log("unlock3");
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            PlayerPrefs.SetInt("Level", 4);
            PlayerPrefs.SetString("LevelFourUnlock", "T");
            Debug.Log("unlock4");
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            PlayerPrefs.SetInt("Level", 5);
            PlayerPrefs.SetString("LevelFiveUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {
            PlayerPrefs.SetInt("Level", 6);
            PlayerPrefs.SetString("LevelSixUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {
            PlayerPrefs.SetInt("Level", 7);
            PlayerPrefs.SetString("LevelSevenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 7)
        {
            PlayerPrefs.SetInt("Level", 8);
            PlayerPrefs.SetString("LevelEightUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 8)
        {
            PlayerPrefs.SetInt("Level", 9);
            PlayerPrefs.SetString("LevelNineUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 9)
        {
            PlayerPrefs.SetInt("Level", 10);
            PlayerPrefs.SetString("LevelTenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 10)
        {
            PlayerPrefs.SetInt("Level", 11);
            PlayerPrefs.SetString("LevelElevenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 11)
        {
            PlayerPrefs.SetInt("Level", 12);
            PlayerPrefs.SetString("LevelTwelveUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 12)
        {
            PlayerPrefs.SetInt("Level", 13);
            PlayerPrefs.SetString("LevelThirteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 13)
        {
            PlayerPrefs.SetInt("Level", 14);
            PlayerPrefs.SetString("LevelFourteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 14)
        {
            PlayerPrefs.SetInt("Level", 15);
            PlayerPrefs.SetString("LevelFifteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 15)
        {
            PlayerPrefs.SetInt("Level", 16);
            PlayerPrefs.SetString("LevelSixteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 16)
        {
            PlayerPrefs.SetInt("Level", 17);
            PlayerPrefs.SetString("LevelSeventeenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 17)
        {
            PlayerPrefs.SetInt("Level", 18);
            PlayerPrefs.SetString("LevelEighteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 18)
        {
            PlayerPrefs.SetInt("Level", 19);
            PlayerPrefs.SetString("LevelNineteenUnlock", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 19)
        {
            PlayerPrefs.SetInt("Level", 20);
            PlayerPrefs.SetString("LevelTwentyUnlock", "T");
        }
    }

    /// <summary>
    /// The countdown only starts here. Until the first tick, one second later, the time text is not
    /// updated from time.
    /// </summary>
    public void OnStartBtnClick()
    {
        StartPanel.SetActive(false);
        StartCoroutine("TimeLeft");
    }
}
