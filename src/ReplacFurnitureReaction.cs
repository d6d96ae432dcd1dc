/*
 * Lets a piece of furniture switch between several materials. At init it restores the saved choice
 * and spawns an on-screen button for the object, and reacting opens the info panel.
 * UIFurnitureInfo then calls ShowCurrentTagObj to preview an entry and SelectCurrentTag to save
 * one. SpecificInit runs when Reaction.Init is called, as ReactionCollection.Start does.
 */
using UnityEngine;

/// <summary>
/// 控制替换家具
/// </summary>
public class ReplacFurnitureReaction : Reaction 
{
	//目标物体
	public GameObject replacefurnitureparent;
	//UI信息
	UIFurnitureInfo uifurnitureinfo;
    //家具的buttoncollection的按钮
    public UIFurnitureButton uifurniturebutton_source;

	//可能切换的家具图
    [HideInInspector]
	public FurnitureData[] furnituredatas = new FurnitureData[0];

    protected override void SpecificInit()
    {
        // Looked up once, so if no UIFurnitureInfo exists, ImmediateReaction does nothing.
        uifurnitureinfo = FindObjectOfType<UIFurnitureInfo>();
        for (int i = 0; i < furnituredatas.Length; i++)
        {
            furnituredatas[i].Init();
        }
        // Runs after every entry's Init, so it reads the selection flags those calls left.
        ShowSelecttagObj();
        if (uifurniturebutton_source)
        {
            InitFurnitureButton();
        }
    }

    void InitFurnitureButton()
    {
        // The template is cloned under its own parent. The clone then positions itself over the
        // furniture and registers with the parent's UIFurnitureButtonCollection.
        GameObject ui = GameObject.Instantiate(uifurniturebutton_source.gameObject) as GameObject;
        ui.transform.parent = uifurniturebutton_source.transform.parent;
        ui.GetComponent<UIFurnitureButton>().InitFurnitureButton(this);
    }

	protected override void ImmediateReaction()
    {
		//显示详细信息
		if (uifurnitureinfo != null) 
		{
			uifurnitureinfo.ShowFurnitureInfo(this);
        }
		
	}

    //加载玩家上次的选择
    public void ShowSelecttagObj()
    {
        // If several entries are flagged, the last one's material wins. If none is flagged, the
        // material is left as it was.
        for (int i = 0; i < furnituredatas.Length; i++)
        {
            if (furnituredatas[i].furniture_is_slelect == true)
            {
                ShowCurrentTagObj(i);
            }
        }
    }

    //允许家具的当前材质为目标材质
    public void ShowCurrentTagObj(int _current_tag)
    {
        // _current_tag must be a valid index, and the target object needs a MeshRenderer.
        FurnitureData data = furnituredatas[_current_tag];
        if (data != null)
        {
            replacefurnitureparent.GetComponent<MeshRenderer>().material = data.furniture_material;
        }
	}

    //改变玩家家具的选择标记，让玩家以后进来时有上次的记录
    public void SelectCurrentTag(int _current_tag)
    {
		// Leaves exactly one entry flagged as selected, or none if _current_tag is out of range.
		for(int i = 0;i<furnituredatas.Length;i++) {
			if(i == _current_tag){
				furnituredatas[i].SetFurnitreIsSelect (true);
			} else {
				furnituredatas[i].SetFurnitreIsSelect (false);
			}
		}        
    }
}
