/*
 * Keeps a queue of inactive copies of a field-node prefab, parented to this object. Awake
 * publishes the instance and creates 80 nodes ahead of time. GetNode dequeues a node, or
 * instantiates a new one when the queue is empty. ReturnNode deactivates the node, reparents it
 * here and queues it again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ノードプール
/// </summary>
public class NodePool : MonoBehaviour
{
    [SerializeField]private GameObject m_FieldNodePrefab;

    public static NodePool Instance { get; private set; }

    private Queue<GameObject> m_NodeQueue;

    void Awake()
    {
        m_NodeQueue = new Queue<GameObject>();
        Instance    = this;

        this.PreLoad(80);
    }

    /// <summary>
    /// プールを作成
    /// </summary>
    public void PreLoad(int number)
    {
        for (int i = 0; i < number; i++)
        {
            var node = Utilities.Instantiate(m_FieldNodePrefab, this.transform);
            node.SetActive(false);
            m_NodeQueue.Enqueue(node);
        }
    }

    /// <summary>
    /// ノードを取得する
    /// </summary>
    public GameObject GetNode()
    {
        if (m_NodeQueue.Count > 0)
        {
            // Pooled nodes come out still inactive, so callers activate them.
            return m_NodeQueue.Dequeue();
        }

        // When the pool is empty, a new node is created. It is not deactivated here, unlike nodes
        // created by PreLoad.
        return Utilities.Instantiate(m_FieldNodePrefab, this.transform);
    }

    /// <summary>
    /// プールに返す
    /// </summary>
    public void ReturnNode(GameObject node)
    {
        node.SetActive(false);
        // Moves the node back under the pool, so any parent the caller gave it is replaced.
        node.transform.parent = this.transform;
        m_NodeQueue.Enqueue(node);
    }
}
