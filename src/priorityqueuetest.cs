/*
 * Holds a priority queue field and a node grid field with empty Start and Update, plus a nested
 * Name item ordered by k.
 */
using UnityEngine;
using System;

public class priorityqueuetest : MonoBehaviour
{

    PriorityQueue<Name> tqueue;
    Pathfinding.Node[,] nodes;

    void Start()
    {
    }
    void Update()
    {

    }


    public class Name : IComparable
    {
        public int k;
        public int value;
        public Name(int k, int value)
        {
            this.k = k;
            this.value = value;
        }
        /// <summary>
        /// The order is reversed: k=5 against k=3 returns -1, so higher k sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            Name itemToCompare = obj as Name;
            if (k < itemToCompare.k)
                return 1;
            else if (k > itemToCompare.k)
                return -1;

            return 0;
        }
        public override string ToString()
        {
            return string.Format("({0},{1})", k, value);
        }
    }

}
