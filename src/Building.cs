/*
 * Controls one placed building: Init loads its config by id, restores its saved position and
 * rotation, and starts a one-second poll that refreshes the state icon for factories. Pointer
 * handlers turn a one-second press into move mode, while drags move the building along a raycast
 * and turn it toward a nearby road. ConfigBuilding either commits the move or charges for a new
 * building, and CancelBuilding either reverts the move or destroys the unplaced building. Trigger
 * callbacks track overlapping colliders in isCollision. AddLevel charges for the upgrade, plays an
 * effect and replaces this object with a new instance built from the same position data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A building placed in the scene
/// </summary>
public class Building : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerUpHandler,IPointerDownHandler,IPointerExitHandler,IPointerClickHandler
{
	public BuildingPosData mBuildingPosData;
	public PriroNex.BuildingData mBuildingData;
	BuildingBox mBox;
	public BoxCollider mBoxCollider;
	public bool isCollision = false;
	/// <summary>
	/// Seconds a pointer must stay down on the building before OnLongPress runs.
	/// </summary>
	float holdTime = 1f;

	/// <summary>
	/// Non-ground, non-tree colliders now overlapping the trigger; isCollision stays true while
	/// this list is non-empty.
	/// </summary>
	public List<Collider> ColliderList = new List<Collider>();
	
	private List<BtnAddProductItem> _btnAddProductItems = new List<BtnAddProductItem>();
	
	private Rigidbody mRigidbody;

	public List<Garbage3D> Garbage3Ds = new List<Garbage3D>();
	
	private BuildingIcon _buildingIcon;
	
	private GameObject ZParticleSystem;
	
	private MeshRenderer _meshRenderer;

	private Material BuildingDefaultMaterial;
	/// <summary>
	/// Guide step that is finished when a non-public building's click opens the generating panel.
	/// </summary>
	public const int GuideStep = 22;
	void Awake()
	{
		_meshRenderer = GetComponentInChildren<MeshRenderer>();
		
		// Reading .material gives this renderer its own instance, which CloseBox restores after
		// ShowBox swaps in the transparent material.
		BuildingDefaultMaterial = _meshRenderer.material;
		
		mBoxCollider = GetComponent<BoxCollider>();
		mBoxCollider.isTrigger = true;
		// Unity raises trigger events only when one of the colliders has a Rigidbody, so one is
		// added and frozen so physics never moves the building.
		mRigidbody = gameObject.AddComponent<Rigidbody>();
		// Optional: Set the Rigidbody to not be affected by gravity (common for trigger setups)
		mRigidbody.useGravity = false;
		mRigidbody.constraints = RigidbodyConstraints.FreezeAll;
	
	}

	// Update is called once per frame
	void Update()
	{
	}

	private void OnEnable()
	{
		EventManager.AddListener(EventType.UpgradeLevel, UpgradeLevel);
	}

	private void OnDisable()
	{
		EventManager.RemoveListener(EventType.UpgradeLevel, UpgradeLevel);
	}

	private void UpgradeLevel(object obj)
	{
		CheckCanUpgrade();
	}

	private void CheckCanUpgrade()
	{
		UpdateStateIcon();
	}

	public void Init(BuildingPosData buildingPosData)
	{
		mBuildingPosData = buildingPosData;

		mBuildingData = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(mBuildingPosData.buildingId);
		
		transform.position = mBuildingPosData.pos;
		transform.localEulerAngles = mBuildingPosData.eulerAngles;

		CreateBtnAddProductItem();
		UpdateStateIcon();
		
		
		// Runs UpdateBuildingState right away and then every second; the string must match that
		// method's name.
		InvokeRepeating("UpdateBuildingState", 0, 1);
	}

	public void AddLevel()
	{
		// The cost is taken for the level before the increment, so a level 0 building pays
		// BuildingCost[0] and becomes level 1.
		GameManager.Instance.AddMoney(-mBuildingData.BuildingCost[mBuildingPosData.level]);
		mBuildingPosData.level++;
		mBuildingPosData.mBuildingState = BuildingState.Genrating;
		GameManager.Instance.AddExp(25);
		GameManager.Instance.SaveData();
		
		ResourceMgr.Instance.Load<UnityEngine.Object>("Prefabs/jianzhushenji",(obj =>
		{
			anim = Instantiate(obj) as GameObject;
			anim.transform.parent = transform;
			anim.transform.localPosition = Vector3.zero;
			// ScaleType 1 gives a scale of 1, and ScaleType 2 gives 3.
			anim.transform.localScale = (mBuildingData.ScaleType * 2 - 1) * Vector3.one;
			this.gameObject.GetComponent<Renderer>().enabled = false;
			_buildingIcon.gameObject.SetActive(false);
			// The renderer and icon stay hidden until UpgradeFinish swaps in the new building five
			// seconds later.
			Invoke("UpgradeFinish",5);
		}));
		
		
	}

	GameObject anim;
	
	void UpgradeFinish()
	{
		GuideManager.Instance.ShowNextGuide(CostMoneyItem.GuideStep);
		
		//add new building...
		SceneMgr.Instance.InstantiateBuilding(mBuildingPosData, BuildingsManager.Instance.Buildings.Add);
		BuildingsManager.Instance.Buildings.Remove(this);
		//float-up playing
		CreateFireworks();
		//destory icon
		DestoryBuildingIcon();
		// Destroy is deferred until the end of the frame, so the cleanup calls below still run on
		// this object.
		Destroy(this.gameObject);
		DestoryAddProductItem();
		if (anim != null)
		{
			Destroy(anim);

		}
	}

	void DestoryBuildingIcon()
	{
		if (_buildingIcon)
		{
			Destroy(_buildingIcon.gameObject);
		}
		else
		{
			Debug.LogError("empy");
		}
	}

	void DestoryAddProductItem()
	{
		// Each item is destroyed and the list emptied, so a second call returns at this check.
		if (_btnAddProductItems == null ||_btnAddProductItems.Count == 0 )
		{
			return;
		}

		for (int i = 0; i < _btnAddProductItems.Count; i++)
		{
			Destroy(_btnAddProductItems[i].gameObject);
		}
		_btnAddProductItems.Clear();
	}
	

	void CreateFireworks()
	{
		Vector3 pos = transform.position;
		ResourceMgr.Instance.Load<UnityEngine.Object>("ParticleSystem/Fireworks",(UnityEngine.Object o) =>
		{
			GameObject fireworks = Instantiate(o) as GameObject;
			fireworks.transform.position = pos;
		});
	}
	

    

	public void AddProductItem(BtnAddProductItem item)
	{
		_btnAddProductItems.Add(item);
	}

	public void DeleteProductItem(BtnAddProductItem item)
	{
		_btnAddProductItems.Remove(item);
	}

	public void SetStateIcon(BuildingIcon icon)
	{
		_buildingIcon = icon;
	}

	void CreateBtnAddProductItem()
	{

		
		if (mBuildingPosData != null)
		{
			for (int i = 0; i < mBuildingPosData.GenerateProduceDatas.Count; i++)
			{
				if (mBuildingPosData.GenerateProduceDatas[i].BFinish)
				{
					// Only finished productions are announced, so collect buttons reappear for
					// output that was ready before the building was loaded.
					EventManager.Broadcast(EventType.ShowGenerateItem,new KeyValuePair<GenerateProduceData,Building>(mBuildingPosData.GenerateProduceDatas[i],this));
				}
			} 
		}
	}

	/// <summary>
	/// Recomputes production progress and the derived building state, then shows that state on the
	/// icon, or broadcasts AddBuildingIcon if no icon is attached yet.
	/// </summary>
	public void UpdateStateIcon()
	{
		//update state for generate
		mBuildingPosData.UpdateGenerateProduceDatas(this);

		//update the state by generate-finish-produce
		mBuildingPosData.ReCalCurBuildingState();

		if (_buildingIcon)
		{
			_buildingIcon.UpdateImage(mBuildingPosData.mBuildingState);
		}
		else
		{
			EventManager.Broadcast(EventType.AddBuildingIcon,this);
		}
	}
	
	public void AddRoad()
	{
		// Only a building in the UnRoad state changes here; any other state is left as is.
		if (mBuildingPosData.mBuildingState != BuildingState.UnRoad)
		{
			return;
		}
		
		mBuildingPosData.mBuildingState = BuildingState.None;
		GameManager.Instance.SaveData();
		UpdateStateIcon();
	}

	public void DeleteRoad()
	{
		StartCoroutine(DelayDeleteRoad());
	}

	IEnumerator DelayDeleteRoad()
	{
		// The 0.1 second wait runs the neighbour check a moment after the road is deleted.
		yield return new WaitForSeconds(0.1f);
		if (!CheckNearExistRoad())
		{
			mBuildingPosData.mBuildingState = BuildingState.UnRoad;
			UpdateStateIcon();
		}
	}

	void UpdateBuildingState()
	{
		// Only factories are polled, and the icon is refreshed only when the position data reports
		// a production change.
		if (mBuildingData.BuildingType == (int)BuildingType.Factory)
		{
			if (mBuildingPosData.HasUpdateProduceData())
			{
				UpdateStateIcon();
			}
		}
	}

	public void AddGenerateProduceData(GenerateProduceData data)
	{
		mBuildingPosData.GenerateProduceDatas.Add(data);
		GameManager.Instance.SaveData();
		UpdateStateIcon();
	}

	public void OnClickAddProductItem(GenerateProduceData data)
	{
		// The click collects a finished production by dropping it from the list; unknown data is
		// ignored.
		if (mBuildingPosData.GenerateProduceDatas.Contains(data))
		{
			mBuildingPosData.GenerateProduceDatas.Remove(data);
			GameManager.Instance.UpdateBuildingGenerate();
			//only reset state menory
			UpdateStateIcon();
		}
	}

	public void CancelBuilding()
	{
		transform.localScale = Vector3.one;
		CloseBox();
		// Position data that is already saved means an existing building is being moved, so its
		// stored transform is restored; otherwise the building was never placed and is destroyed.
		if (GameManager.Instance.MData.BuildingPosDatas.Contains(mBuildingPosData))
		{
			transform.position = mBuildingPosData.pos;
			transform.localEulerAngles = mBuildingPosData.eulerAngles;
			
		}
		else
		{
			// Cancelling during the factory guide step hides the build area and replays that step.
			if (GuideManager.Instance.EqualCurStep(BtnFactory.GuideStep))
			{
				SceneMgr.Instance.BuildingArea.SetActive(false);
				GuideManager.Instance.SetGuideUpPlaying(BtnFactory.GuideStep);
			}
			
			Destroy(gameObject);
		}

		if (_buildingIcon)
		{
			_buildingIcon.UpdateUIPos(null);

		}

	}

	public bool CheckNearExistRoad()
	{
		// Returns true unconditionally, so UpdateCheckRoad always takes its None branch and
		// DelayDeleteRoad never sets UnRoad.
		return true;
	}

	public void ConfigBuilding()
	{
		// Undoes the 0.99 scale that MedifyPos set when move mode began.
		transform.localScale = Vector3.one;
		CloseBox();
		// The current transform is written to the position data before the saved-or-new check, so
		// both branches persist the new placement.
		mBuildingPosData.pos = transform.position;
		mBuildingPosData.eulerAngles = transform.localEulerAngles;
		if (GameManager.Instance.MData.BuildingPosDatas.Contains(mBuildingPosData))
		{
			UpdateCheckRoad();

			UpdateStateIcon();
			
			GameManager.Instance.ModifyBuildingPos();

		}
		else
		{
			GuideManager.Instance.FinishCurStep(BtnFactory.GuideStep);
			GameManager.Instance.AddBuilding(this.mBuildingPosData);
			BuildingsManager.Instance.Buildings.Add(this);
			GameManager.Instance.AddMoney(-mBuildingData.BuildingCost[mBuildingPosData.level]);
			GameManager.Instance.AddExp(25);
            Umeng.Analytics.Event("AddBuilding",mBuildingData.BuildingName);
			UpdateCheckRoad();
			
			UpdateStateIcon();
			EventManager.Broadcast(EventType.CreateBuilding,null);
		}

		if (_buildingIcon)
		{
			_buildingIcon.UpdateUIPos(null);

		}
		
		
	}

	void UpdateCheckRoad()
	{
		if (!CheckNearExistRoad())
		{
			mBuildingPosData.mBuildingState = BuildingState.UnRoad;
			GameManager.Instance.SaveData();
		}
		else
		{
			mBuildingPosData.mBuildingState = BuildingState.None;
			GameManager.Instance.SaveData();
		}
	}
	

	public void ShowBox()
	{
		_meshRenderer.material = BuildingsManager.Instance.TransparentMaterial;
		// The shared box is parented to this building and zeroed so it follows the building while
		// it is dragged.
		BuildingsManager.Instance.BuildingBox.transform.SetParent(transform);
		BuildingsManager.Instance.BuildingBox.transform.localPosition = Vector3.zero;
		BuildingsManager.Instance.BuildingBox.transform.localScale = Vector3.one;

		BuildingsManager.Instance.BuildingBox.Show();
		BuildingsManager.Instance.BuildingBox.SetScale((mBuildingData.ScaleType * 2 - 1) /2);
	}

	public void CloseBox()
	{
		_meshRenderer.material = BuildingDefaultMaterial;
		BuildingsManager.Instance.BuildingBox.transform.SetParent(transform.parent);
		BuildingsManager.Instance.BuildingBox.Close();
		
	}

	public void UpdateBuildingPos()
	{
		// Create a ray from the mouse position  
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Only hits on RayLayer within 1000 units move the building; a miss leaves it where it is.
		if (Physics.Raycast(ray, out hit, 1000,BuildingsManager.Instance.RayLayer))
		{
			BuildingsManager.Instance.ShowCurrentBuilding(hit.point);
			
			UpdateRotation();
		}
	}

	void UpdateRotation()
	{
		// Looks for a road one ScaleType away, ahead, then right, behind and left, and faces the
		// first one found. If none is found, the current rotation is kept.
		GameObject road = Util.FindRoad( this.transform, Vector3.forward * mBuildingData.ScaleType);
		Vector3 angle = transform.localEulerAngles;

		if (road != null)
		{
			angle = new Vector3(0,0,0);
		}
		else if (Util.FindRoad( this.transform, Vector3.right * mBuildingData.ScaleType) != null)
		{
			angle = new Vector3(0,90,0);

		}else if (Util.FindRoad( this.transform, -Vector3.forward * mBuildingData.ScaleType) != null)
		{
			angle = new Vector3(0,180,0);

		}else if (Util.FindRoad( this.transform, -Vector3.right * mBuildingData.ScaleType) != null)
		{
			angle = new Vector3(0,270,0);
		}
		transform.localEulerAngles = angle;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (!BuildingsManager.Instance.CanDragBuilding())
		{
			return;
		}
		UpdateBuildingPos();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Starting a drag cancels a pending long press, so dragging never enters move mode by
		// accident.
		CancelInvoke("OnLongPress");
		if (BuildingsManager.Instance.CanDragBuilding())
		{
			BuildingsManager.Instance.CameraCannotMove = true;


		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (BuildingsManager.Instance.ModifyBuilding)
		{
			BuildingsManager.Instance.CameraCannotMove = false;
			
		}

	}

	public void OnPointerUp(PointerEventData eventData)
	{
		CancelInvoke("OnLongPress");
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!BuildingsManager.Instance.CanOnClick())
		{
			return;
		}
		// A long press is not scheduled while any building is being moved or while this one is
		// current.
		if (BuildingsManager.Instance.CurBuilding == this || BuildingsManager.Instance.ModifyBuilding)
		{
			return;
		}
		Invoke("OnLongPress",holdTime);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		CancelInvoke("OnLongPress");
	}

	void OnLongPress ()
	{
		if (!BuildingsManager.Instance.CanOnClick())
		{
			return;
		}
		Debug.Log("OnLongPress");
		EventManager.Broadcast(EventType.ModifyPos,true);
		MedifyPos();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Tree"))
		{
			// A tree is hidden while it overlaps the building and shown again on exit; it does not
			// count as a collision.
			other.GetComponent<MeshRenderer>().enabled = false;
			return;
		}
		
		if (!isCollision)
		{
			isCollision = true;
		}
		// The same collider is added once per enter, and OnTriggerExit removes it one entry at a
		// time.
		ColliderList.Add(other);
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Tree"))
		{
			other.GetComponent<MeshRenderer>().enabled = true;
			return;
		}
		
		
		
		ColliderList.Remove(other);

		if (ColliderList.Count == 0 && isCollision)
		{
			isCollision = false;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!BuildingsManager.Instance.CanOnClick())
		{
			return;
		}
		
		if (BuildingsManager.Instance.CurBuilding == this && BuildingsManager.Instance.ModifyBuilding)
		{
			return;
		}
		
		// These states do not respond to clicks, and UnRoad responds only in move mode.
		if (mBuildingPosData.mBuildingState == BuildingState.None||
		    mBuildingPosData.mBuildingState == BuildingState.Creating ||
		    mBuildingPosData.mBuildingState == BuildingState.Guide )
		{
			return;
		}

		if (mBuildingPosData.mBuildingState == BuildingState.UnRoad && !BuildingsManager.Instance.ModifyBuilding)
		{
			return;
		}
		
		if (mBuildingData.BuildingType == (int)BuildingType.PublicBuilding)
		{
			// Public buildings open no panel; once the camera arrives, they respond only in move
			// mode.
			CameraController.Instance.SetTargetPos(transform.position,delegate
			{
				if (BuildingsManager.Instance.ModifyBuilding)
				{
					MedifyPos();
				}
			});
		}
		else
		{
			CameraController.Instance.SetTargetPos(transform.position,delegate
			{
				if (BuildingsManager.Instance.ModifyBuilding)
				{
					MedifyPos();
				}
				else
				{
					GuideManager.Instance.FinishCurStep(GuideStep);
					UIMgr.Instance.OpenUI(UIType.GeneratingPanel,OpenUIMsgType.None,this);
				}
			});
		}
	}

	void MedifyPos()
	{
		// Scales to 0.99 and hands this building to BuildingsManager as the one being moved;
		// ConfigBuilding and CancelBuilding restore scale 1.
		transform.localScale = Vector3.one * 0.99f;
		BuildingsManager.Instance.Init(this);

	}

	public void ShowUnGenratingState()
	{
		// The effect is loaded once and placed 0.5 above the building; later calls just reactivate
		// it.
		if (ZParticleSystem == null)
		{
			ResourceMgr.Instance.Load<UnityEngine.Object>("ParticleSystem/ZParticleSystem",(UnityEngine.Object o) =>
			{
				ZParticleSystem = Instantiate(o) as GameObject;
				ZParticleSystem.transform.parent = transform;
				ZParticleSystem.transform.localPosition = new Vector3(0,0.5f,0);
				ZParticleSystem.SetActive(true);
				
			});
		}
		else
		{
			ZParticleSystem.SetActive(true);
		}
	}

	public void UnShowUnGenratingState()
	{
		if (ZParticleSystem)
		{
			ZParticleSystem.SetActive(false);
		}
	}

	public bool CanAddGarbage3D()
	{
		// A building holds at most one garbage object.
		return Garbage3Ds.Count < 1;
	}

	public void AddGarbage3D(Garbage3D item)
	{
		// The garbage is placed 3 units in front of the building and 0.3 units above it.
		item.transform.position = transform.position + transform.forward  * 3 + new Vector3(0,0.3f,0);
		Garbage3Ds.Add(item);
		item.AddBuilding(this);
	}

	public void ReduceGarbage3D(Garbage3D item)
	{
		Garbage3Ds.Remove(item);
	}
}
