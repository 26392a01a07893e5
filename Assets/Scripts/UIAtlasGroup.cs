/*
 * Subclasses UIAtlas without adding any members, so it acts as a plain UIAtlas.
 */
using UnityEngine;

public class UIAtlasGroup : UIAtlas 
{

}
