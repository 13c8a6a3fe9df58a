/*
 * Wraps one pooled block: useFlag marks it in use, Pop activates it and starts its move state,
 * NotUseBlock returns it to the pool, and Move pushes it right each frame toward the fall point.
 */
using UnityEngine;
namespace Com.Soft.Samurai.Oosouji{
    public class PoolBlockDto
    {
        public GameObject block;
        public bool useFlag;
        public int poolId;
        public NormalBlockController nbc;

        public void Initialize(GameObject go, int pId)
        {
            block = go;
            nbc = block.GetComponent<NormalBlockController>();
            // The slot and its controller hold the same id, which
            // PopBlockController.PoolBlockDestroy matches against.
            nbc.poolId = pId;
            poolId = pId;
            useFlag = false;
            NotUseBlock();
        }

        public void NotUseBlock()
        {
            useFlag = false;
            block.SetActive(false);
        }

        public void Pop()
        {
            useFlag = true;
            block.SetActive(true);
            nbc.OnChangeMove();
        }

        public void Move()
        {
            if(nbc.GetStateKey() != NormalBlockController.State.MOVE){
                return;
            }
            // Moves at 5 units per second, about 0.083 units per frame at 60 frames per second.
            block.transform.position += Vector3.right * 5f * Time.deltaTime;
            // One unit before the fall point the player is pushed once; AttackFlag keeps it from
            // repeating on later frames.
            if(block.transform.position.x >= PopBlockController.Instance.GetFallPointXposition() - 1f
                && !nbc.AttackFlag)
            {
                PlayerController.Instance.AvaterPush();
                nbc.AttackFlag = true;
            }
            if (block.transform.position.x >= PopBlockController.Instance.GetFallPointXposition())
            {
                nbc.OnChangePlay();
                
            }

        }
    }
}
