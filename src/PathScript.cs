/*
 * Turns a singly linked chain of PathElementScript nodes into an array at Start and hides each
 * node's GameObject. It tracks a current node index plus a parameter t clamped to [minValue,
 * maxValue], and GetCurrentPosition asks the current node for its point at that t. The other
 * public methods read pathNodes, so they need Start to have run.
 */
using Assets.Scripts;
using UnityEngine;

public class PathScript : MonoBehaviour
{
    public PathElementScript firstPathNode;
    public float minValue, maxValue;

    private PathElementScript[] pathNodes;
    private int m_nCurrentNode;
    private float m_fCurrentT;

    /// <summary>
    /// firstPathNode must be set and the next chain must end in null; a cycle would keep this
    /// counting loop running forever.
    /// </summary>
    private void PreparePath()
    {
        PathElementScript node = firstPathNode;
        int nNum = 1;
        while(true)
        {
            if(node.next == null)
                break;

            node = node.next;
            ++nNum;
        }

        pathNodes = new PathElementScript[nNum];
        pathNodes[0] = firstPathNode;
        pathNodes[0].gameObject.SetActive(false);

        for(int i = 1; i < nNum; ++i)
        {
            pathNodes[i] = pathNodes[i - 1].next;
            pathNodes[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Out-of-range indices are clamped rather than rejected, so 7 on a 5-node path selects node 4,
    /// and t restarts at minValue.
    /// </summary>
    public void SetCurrentNode(int nNodeIndex)
    {
        if(nNodeIndex < 0)
            nNodeIndex = 0;
        if(nNodeIndex >= pathNodes.Length)
            nNodeIndex = pathNodes.Length - 1;

        m_nCurrentNode = nNodeIndex;
        m_fCurrentT = minValue;
    }

    public int GetSize()
    {
        return pathNodes.Length;
    }

    Vector3 GetPosition(int nIndex)
    {
        return pathNodes[nIndex].transform.position;
    }

    Vector3 GetPositionT(int nIndex, float t)
    {
        return pathNodes[nIndex].GetPointAtTime(t);
    }

    public void SetT(float t)
    {
        m_fCurrentT = t;

        if(m_fCurrentT < minValue)
            m_fCurrentT = minValue;
        else if(m_fCurrentT > maxValue)
            m_fCurrentT = maxValue;
    }

    public void AddT(float deltaT)
    {
        m_fCurrentT += deltaT;

        if(m_fCurrentT < minValue)
            m_fCurrentT = minValue;
        else if(m_fCurrentT > maxValue)
            m_fCurrentT = maxValue;
    }

    public float GetCurrentT()
    {
        return m_fCurrentT;
    }

    public int GetCurrentNode()
    {
        return m_nCurrentNode;
    }

    public Vector3 GetCurrentPosition()
    {
        return GetPositionT(m_nCurrentNode, m_fCurrentT);
    }

    void Start()
    {
        PreparePath();
    }

    void Update()
    {
    }
}
