/*
 * Base for doors, breakables and chests. The range is squared once in Awake, and IsInRange
 * compares squared distances to avoid a square root.
 */
using UnityEngine;

public class InteractiveObject : AbstractObject {
	
	public enum Type
	{
		door		= 2,
		breakable	= 3,
		chest		= 4,
	}
	
	public Type m_Type;
	
	public float m_InteractRange	= .5f;
	public float m_InteractionTime	= 1f;

    // Squared length for efficiency.
    float    m_InteractRangeSqr     = 0;
    public float        InteractRangeSqr    {   get { return m_InteractRangeSqr; }  }


    public bool IsInRange(Vector3 i_position)
    {
        Vector3 PosDiff = i_position - _transform.position;
        return PosDiff.sqrMagnitude <= InteractRangeSqr;
    }
	
	// Use this for initialization
	void Awake()
    {
        // Squared in Awake, so a range changed after that has no effect on IsInRange.
        m_InteractRangeSqr  = m_InteractRange * m_InteractRange;
	}
	
	public virtual void DoInteraction()
	{
	}
	
    /// <summary>
    /// Draws the unsquared range in the editor once _transform is set.
    /// </summary>
    void OnDrawGizmos()
    {
        if(_transform)
            Gizmos.DrawWireSphere(_transform.position, m_InteractRange);
    }
}
