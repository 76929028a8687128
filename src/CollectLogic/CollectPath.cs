/*
 * Builds a worker route from a path object's children and stores it as straight fragments. The
 * constructor links consecutive children of "forward" into the outbound list, and the handcart
 * point plus the consecutive children of "back" into the return list, summing both lengths. It
 * then closes the return list with a fragment back to the first forward point. Separate single
 * fragments lead to and from the handcart, pause and pig points and are exposed as public fields.
 * Each linked fragment takes its type and hand cart rates from a CollectPathFragmentMono on its
 * starting node.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameProject.GameDef;

namespace CollectLogic
{
    public class CollectPath
    {
        List<CollectPathFragment> mPathFragementList;//往前顺序
        List<CollectPathFragment> mBackFragmentList;//往后顺序
        public CollectPathFragment HandCartGoFragment;//dock
        public CollectPathFragment HandCartBackFragment;//undock
        public CollectPathFragment NormalBackFirstFragment;//返回的第一段
        GameObject mHandCartPoint;//定义业务线放置点
        GameObject mPigBornPoint;//定义业务线放置点
        GameObject mPigPausePoint;//暂停栏
        public CollectPathFragment mPigFirstFragment;//开门后插入的片段
        public CollectPathFragment mPigLastFragment;//开门后插入的返回片段
        public CollectPathFragment mPigPauseFragment;
        public CollectPathFragment mPigPauseBackBeginFragment;
        /// <summary>
        /// Sum of the forward fragment lengths, filled only by the constructor.
        /// </summary>
        float _Distance
        {
            get;
            set;
        }
        float _BackDistance
        {
            get;
            set;
        }
        int mID;
        public float defaultSpeed;
        /// <summary>
        /// Needs the five named children, at least two forward children and at least one back
        /// child. It also needs a CollectPathFragmentMono on every forward child but the last, on
        /// the handcart point and on every back child but the last. Otherwise Count - 2,
        /// nodeList[1] or GetComponent below fail.
        /// </summary>
        public CollectPath(GameObject path,int pathID)
        {
            mID = pathID;
            mPathFragementList = new List<CollectPathFragment>();
            mBackFragmentList = new List<CollectPathFragment>();
            //实例化路径点
            GameObject walkNode = path.ExtFindChild("forward").gameObject;
            GameObject backNode = path.ExtFindChild("back").gameObject;
            List<GameObject> nodeList = new List<GameObject>();
            for (int i = 0; i < walkNode.transform.childCount; i++)
            {
                nodeList.Add(walkNode.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < nodeList.Count - 1; i++)
            {
                // Fragment i joins child i to child i + 1, so n children give n - 1 fragments;
                // type and rates come from child i, so the last child's component is never read.
                AddFragment(new CollectPathFragment(nodeList[i].transform.position, nodeList[i + 1].transform.position,nodeList[i].GetComponent<CollectPathFragmentMono>().mType));
                _Distance += mPathFragementList[i].mDistance;
                // Count - 1 is the fragment just added, the same one as index i here.
                mPathFragementList[mPathFragementList.Count - 1].mHandCartPreRate = nodeList[i].GetComponent<CollectPathFragmentMono>().handCartPreRate;
                mPathFragementList[mPathFragementList.Count - 1].mHandCartResumeRate = nodeList[i].GetComponent<CollectPathFragmentMono>().handCartResumeRate;
            }
            //实例化业务线停靠起始点
            mHandCartPoint = path.ExtFindChild("handcartPoint").gameObject;
            mPigBornPoint = path.ExtFindChild("pigBornPoint").gameObject;
            mPigPausePoint = path.ExtFindChild("pigPausePoint").gameObject;
            // The docking, undocking and pause fragments all branch from the second-to-last
            // forward child, where the last forward fragment starts. With children A, B, C, D the
            // hand cart fragments run from C to the handcart point and back, and never use C to D.
            HandCartGoFragment = new CollectPathFragment(nodeList[nodeList.Count - 2].transform.position, mHandCartPoint.transform.position, PathFragmentType.HandCartOffGo);
            HandCartBackFragment = new CollectPathFragment(mHandCartPoint.transform.position, nodeList[nodeList.Count - 2].transform.position,PathFragmentType.HandCartOffBack);
            mPigPauseFragment = new CollectPathFragment(nodeList[nodeList.Count - 2].transform.position , mPigPausePoint.transform.position, PathFragmentType.PigPause);

            // The return chain starts at the handcart point, so the first back fragment runs from
            // it to the first back child and reads its type from the handcart point's component.
            nodeList = new List<GameObject>();
            nodeList.Add(mHandCartPoint);
            for (int i = 0; i < backNode.transform.childCount; i++)
            {
                nodeList.Add(backNode.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < nodeList.Count - 1; i++)
            {
                AddBackFragment(new CollectPathFragment(nodeList[i].transform.position, nodeList[i + 1].transform.position,nodeList[i].GetComponent<CollectPathFragmentMono>().mType));
                _BackDistance += mBackFragmentList[i].mDistance;
                mBackFragmentList[mBackFragmentList.Count - 1].mHandCartPreRate = nodeList[i].GetComponent<CollectPathFragmentMono>().handCartPreRate;
                mBackFragmentList[mBackFragmentList.Count - 1].mHandCartResumeRate = nodeList[i].GetComponent<CollectPathFragmentMono>().handCartResumeRate;
            }
            // This closing MoveEnd fragment goes from the last back child to the first forward
            // point. It is added after the loop, so its length is not part of _BackDistance.
            AddBackFragment(new CollectPathFragment(nodeList[nodeList.Count - 1].transform.position, GetFragment(0).mBeginNode,PathFragmentType.MoveEnd));
            mPigFirstFragment = new CollectPathFragment(mPigBornPoint.transform.position, mPathFragementList[0].mBeginNode, PathFragmentType.PigFirst);
            mPigLastFragment = new CollectPathFragment(nodeList[nodeList.Count - 1].transform.position, mPigBornPoint.transform.position, PathFragmentType.PigLast);
            // nodeList[1] is the first back child, so leaving the pause point skips the back
            // fragment that starts at the handcart point.
            mPigPauseBackBeginFragment = new CollectPathFragment(mPigPausePoint.transform.position, nodeList[1].transform.position, PathFragmentType.PigFirstBack);
            // Starts where the last forward fragment starts and heads to the first back child,
            // bypassing both the last forward segment and the handcart point.
            NormalBackFirstFragment = new CollectPathFragment(GetLastFragment().mBeginNode, nodeList[1].transform.position, PathFragmentType.NormalFirstBack);
            // Forward length divided by the move time of worker info 1; a forward length of 30 and
            // a move time of 10 give 3.
            defaultSpeed = _Distance / Single<CollectGlobalData>.m_Instance.GetWorkerInfo(1).mMoveTime;
        }

        public Vector3 FirstPoint
        {
            get
            {
                return mPathFragementList[0].mBeginNode;
            }
        }

        /// <summary>
        /// End of the last forward fragment, which is the last forward child's position.
        /// </summary>
        public Vector3 LastPoint
        {
            get
            {
                return mPathFragementList[mPathFragementList.Count - 1].mEndNode;
            }
        }

        public float Distance
        {
            get
            {
                return _Distance;
            }
        }

        public float BackDistance
        {
            get
            {
                return _BackDistance;
            }
        }

        public int ID
        {
            get
            {
                return mID;
            }
        }

        public void AddFragment(CollectPathFragment fragment)
        {
            mPathFragementList.Add(fragment);
        }

        public void AddBackFragment(CollectPathFragment fragment)
        {
            mBackFragmentList.Add(fragment);
        }

        public CollectPathFragment GetFragment(int index)
        {
            return mPathFragementList[index];
        }

        public CollectPathFragment GetBackFragment(int index)
        {
            return mBackFragmentList[index];
        }

        /// <summary>
        /// 路线的起始段
        /// </summary>
        public CollectPathFragment GetFirstFragment()
        {
            return mPathFragementList[0];
        }

        public CollectPathFragment GetFirstBackFragment()
        {
            return mBackFragmentList[0];
        }

        /// <summary>
        /// 往返路线的终结点同一个片段
        /// </summary>
        public CollectPathFragment GetLastFragment()
        {
            return mPathFragementList[mPathFragementList.Count - 1];
        }

        public CollectPathFragment GetLastBackFragment()
        {
            return mBackFragmentList[mBackFragmentList.Count - 1];
        }

        public int GetFragmentCount()
        {
            return mPathFragementList.Count;
        }

        public int GetBackFragmentCount()
        {
            return mBackFragmentList.Count;
        }
    }

    public class CollectPathFragment //路径片段类
    {
        public PathFragmentType mType;
        public Vector3 mBeginNode;
        public Vector3 mEndNode;
        public float mDistance;
        public float mAngle;//旋转角度
        public float mHandCartPreRate;
        public float mHandCartResumeRate;

        public CollectPathFragment(Vector3 beginNode, Vector3 endNode, PathFragmentType type)
        {
            mType = type;
            mBeginNode = beginNode;
            mEndNode = endNode;
            // Full 3D length, height difference included.
            mDistance = (mEndNode - mBeginNode).magnitude;
            // Only MoveUp and MoveDown get an angle, the one GetIncludedAngle gives between the
            // horizontal projection and the real direction, negated for MoveUp; every other type
            // keeps 0.
            if (mType == PathFragmentType.MoveUp)
            {
                Vector3 xzDir = mEndNode - mBeginNode;
                xzDir.y = 0;
                Vector3 dir = mEndNode - mBeginNode;
                mAngle = -xzDir.GetIncludedAngle(dir);
            }
            else if (mType == PathFragmentType.MoveDown)
            {
                Vector3 xzDir = mEndNode - mBeginNode;
                xzDir.y = 0;
                Vector3 dir = mEndNode - mBeginNode;
                mAngle = xzDir.GetIncludedAngle(dir);
            }
        }

        public bool CheckType(PathFragmentType type)
        {
            return mType == type;
        }

        /// <summary>
        /// Lifts the start to the end's height, so the result has zero Y; (0, 2, 0) to (3, 5, 4)
        /// gives (3, 0, 4).
        /// </summary>
        public Vector3 GetDirIgnoreY()
        {
            Vector3 pos = mBeginNode;
            pos.y = mEndNode.y;
            return mEndNode - pos;
        }
    }

    /// <summary>
    /// Placed on each path node object; the path constructor reads its type and rates for the
    /// fragment that starts at that node.
    /// </summary>
    public class CollectPathFragmentMono : MonoBehaviour
    {
        public PathFragmentType mType;
        //手推速度相对比例
        public float handCartPreRate;
        public float handCartResumeRate;

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
