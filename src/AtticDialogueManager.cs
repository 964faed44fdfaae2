/*
 * Runs a branching dialogue for one scene from table rows, as static state shared by all callers.
 * LoadData groups the rows into nodes, ConnectNodes turns each comment's outNodeIndex into a node
 * link, and BeginDialogue picks the start node and publishes its NodeData. Next then steps through
 * the current node's lines and follows links, raising OnNodeChange on each step and OnEnd when the
 * path runs out. CheckIsFinalNodeOfDiag asks the same end question without moving. EndDialogue
 * must run before the next BeginDialogue, because a leftover nodeData makes BeginDialogue return
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AtticDialogueManager : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one node handed to listeners and callers. comments, audios, extraData,
    /// commentTypes and creferences are parallel arrays indexed by comment position, and
    /// commentIndex selects the line being shown.
    /// </summary>
    public class NodeData
    {
        public bool isPlayer;
        public bool isEnd;
        public int nodeID;
        public string actor;
        public string[] comments;
        public Comment[] creferences;
        public string[] extraData;
        public string[] audios;
        public AtticCommentType[] commentTypes;
        public int commentIndex;
        public bool dirty;

        public NodeData()
        {
            isPlayer = true;
            isEnd = false;
            nodeID = -1;
            commentIndex = 0;
        }

        /// <summary>
        /// Array fields are assigned by reference, so the copy shares its arrays with nd rather
        /// than cloning them.
        /// </summary>
        public NodeData(NodeData nd)
        {
            isPlayer = nd.isPlayer;
            isEnd = nd.isEnd;
            nodeID = nd.nodeID;
            actor = nd.actor;
            comments = nd.comments;
            extraData = nd.extraData;
            audios = nd.audios;
            commentTypes = nd.commentTypes;
            commentIndex = nd.commentIndex;
            dirty = nd.dirty;
        }
    }

    /// <summary>
    /// One speaker turn. Its comments are its lines or, for a player node, its options, and each
    /// comment carries its own link to the next node.
    /// </summary>
    public class DialogueNode
    {
        public List<Comment> comment;
        public int ID;
        public string actor;
        public AtticCommentType commentType;
        public bool isPlayer;
        public string extraImage;

        public DialogueNode()
        {
            comment = new List<Comment>();
        }

        public DialogueNode(int comSize, int id, string tag)
        {
            comment = new List<Comment>();
            ID = id;
            actor = tag;
            for (int i = 0; i < comSize; i++)
            {
                comment.Add(new Comment());
            }
        }

        /// <summary>
        /// The new list holds the same Comment objects, so an edit to a comment shows in both
        /// nodes. A null source leaves every field at its default, including a null comment list.
        /// </summary>
        public DialogueNode(DialogueNode n)
        {
            if (n == null)
            {
                return;
            }
            ID = n.ID;
            actor = n.actor;
            isPlayer = n.isPlayer;
            comment = new List<Comment>();
            foreach (var item in n.comment)
            {
                comment.Add(item);
            }
        }
    }

    /// <summary>
    /// inputSet points back to the owning node and outNode to the next one. outNodeIndex is the raw
    /// table value that ConnectNodes resolves into outNode.
    /// </summary>
    public class Comment
    {
        public string text;
        public string extraData;
        public DialogueNode inputSet;
        public DialogueNode outNode;
        public int outNodeIndex;
        public AtticCommentType commentType;
        public string audios;


        public Comment()
        {
            text = "";
            extraData = "";
            outNode = null;
        }

        public Comment(DialogueNode id)
        {
            outNode = null;
            inputSet = id;
            text = "Comment...";
            extraData = "ExtraData...";
        }
        public Comment(Comment c)
        {
            if (c == null)
            {
                return;
            }
            text = c.text;
            extraData = c.extraData;
            commentType = c.commentType;

            audios = c.audios;
            inputSet = c.inputSet;
            outNode = c.outNode;
        }

    }

    [SerializeField]
    private static string _diagName;
    private static List<DialogueNode> _diagNodes;
    /// <summary>
    /// Counts the rows that start a node. Only EndDialogue resets it, so LoadData expects it to be
    /// zero on entry.
    /// </summary>
    private static int _diagNodeCount = 0;

    /// <summary>
    /// The node being shown; Next and CheckIsFinalNodeOfDiag read it to find the active comment.
    /// </summary>
    private static DialogueNode currentPlayerStep;

    public static event NodeChange OnNodeChange;

    /// <summary>
    /// Fire when a dialogue has finished.
    /// </summary>
    public static event NodeChange OnEnd;

    public delegate void NodeChange(NodeData data);

    /// <summary>
    /// Nothing in this class reassigns it, so BeginDialogue looks for a node whose ID is -1.
    /// </summary>
    private static int startPoint = -1; //The starting point of the conversation.

    public static bool isActive;

    /// <summary>
    /// Shared, live state of the current node. Next edits commentIndex and isEnd on this same
    /// object before returning it.
    /// </summary>
    public static NodeData nodeData;

    //Load dialog data from table data.
    private static void LoadData(string sceneName)
    {
        List<AtticDiagData> diagData = TableDataManager.Instance.FindAtticDiagData(sceneName);
        // The first pass sizes the node list, creating one node per row that names an actor.
        foreach (var item in diagData)
        {
            if (item.actorName != "")
            {
                _diagNodeCount++;
            }
        }

        List<DialogueNode> diagNodes = new List<DialogueNode>();
        for (int i = 0; i < _diagNodeCount; i++)
        {

            DialogueNode diagNode = new DialogueNode();
            diagNodes.Add(diagNode);
        }

        int diagNum = -1;
        // A row with a non-empty actorName opens a new node and also supplies that node's first
        // comment. Rows with an empty actorName add further comments to the latest node. For rows
        // with actor names "A", "", "B", node 0 gets rows 0 and 1, and node 1 gets row 2. Node
        // order follows row order, which ConnectNodes relies on.
        for (int i = 0; i < diagData.Count; i++)
        {
            if (diagData[i].actorName != "")
            {
                diagNum++;
                diagNodes[diagNum].ID = diagData[i].nodeIndex;
                diagNodes[diagNum].isPlayer = diagData[i].isPlayer;
                diagNodes[diagNum].actor = Localization.Get(diagData[i].actorName, true);
            }

            Comment comment = new Comment();
            // The table stores line breaks as a backslash followed by n, and Replace turns them
            // into real newlines after localization.
            comment.text = Localization.Get(diagData[i].strComment, true).Replace("\\n", "\n");
            comment.extraData = diagData[i].extraData;
            comment.commentType = diagData[i].commentType;
            comment.outNodeIndex = diagData[i].outNodeIndex;
            comment.audios = diagData[i].audios;
            diagNodes[diagNum].comment.Add(comment);
        }

        _diagNodes = diagNodes;
    }

    
    public static NodeData Next()
    {
        if (!isActive)
        {
            Debug.LogError("You must call the 'BeginDialogue()' method before calling the 'Next()' method!");
            return null;
        }

        var index = 0;
        if(currentPlayerStep != null)
        {
            // IndexOf compares references to find the shown Comment inside the node's own list.
            // This works because creferences holds the same objects as currentPlayerStep.comment.
            index = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
        }

        // A player node ends when the shown option has no link. Any other node ends only on its
        // last line, and only if its first comment has no link. CheckIsFinalNodeOfDiag repeats
        // this same test.
        if (currentPlayerStep != null)
        {
            if (currentPlayerStep.isPlayer)
            {
                if (currentPlayerStep.comment[index].outNode == null)
                {
                    nodeData.isEnd = true;
                    OnEnd?.Invoke(nodeData);
                    return nodeData;
                }
            }
            else if (currentPlayerStep.comment[0].outNode == null && nodeData.commentIndex == nodeData.comments.Length - 1)
            {
                nodeData.isEnd = true;
                OnEnd?.Invoke(nodeData);
                return nodeData;
            }
        }

        // Lines of a node are stepped one at a time. After the last line a non-player node
        // follows its first line's link, and a player node the shown line's link.
        if (nodeData.comments.Length != 0 && nodeData.commentIndex != nodeData.comments.Length - 1)
        {
            nodeData.commentIndex++;
        }
        else
        {
            currentPlayerStep = currentPlayerStep.comment[currentPlayerStep.isPlayer ? index : 0].outNode;
            // A new NodeData object is built here, so listeners holding the old object keep the
            // previous node's data, with commentIndex starting again at 0.
            nodeData = GetNodeDataForPlayer(currentPlayerStep);
        }
        OnNodeChange?.Invoke(nodeData);
        return nodeData;
    }

    /// <summary>
    /// Tells whether the next Next call would end the dialogue, without raising events or changing
    /// state.
    /// </summary>
    public static bool CheckIsFinalNodeOfDiag()
    {
        if (!isActive)
        {
            Debug.LogError("A dialogue doesn't begin!");
            return false;
        }
        var index = 0;
        if (currentPlayerStep != null)
        {
            index = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
        }

        if (currentPlayerStep != null)
        {
            if (currentPlayerStep.isPlayer)
            {
                if (currentPlayerStep.comment[index].outNode == null)
                {
                    return true;
                }
            }
            else if (currentPlayerStep.comment[0].outNode == null && nodeData.commentIndex == nodeData.comments.Length - 1)
            {
                return true;
            }
        }

        return false;
    }

    public static NodeData BeginDialogue(string diagName)
    {
        LoadData(diagName);
        // ConnectNodes needs the list that LoadData has just built, since it resolves outNodeIndex
        // against positions in that list.
        ConnectNodes();

        if (_diagNodes == null)
        {
            Debug.Log("Loading Dialogue Data was failed.");
            return null;
        }

        isActive = true;
        _diagName = diagName;

        if (nodeData != null)
        {
            Debug.LogError("You forgot to call 'EndDialogue()' on last conversation!");
            return null;
        }

        int index = -1;
        // Finds the list position of the node whose ID matches startPoint; the first match wins.
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            if (startPoint == _diagNodes[i].ID)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            Debug.LogError("Start point not found! Check your IDs!");
            return null;
        }

        currentPlayerStep = _diagNodes[index];
        nodeData = GetNodeDataForPlayer(currentPlayerStep);
        OnNodeChange?.Invoke(nodeData);
        return nodeData;
    }

    public static void EndDialogue()
    {
        // Resetting _diagNodeCount lets the next LoadData count node rows from zero. Clearing
        // nodeData is what lets BeginDialogue run again.
        ClearDiagNode();
        _diagNodeCount = 0;
        nodeData = null;
        isActive = false;
        currentPlayerStep = null;
    }

    /// <summary>
    /// Dialog data clear.
    /// </summary>
    private static void ClearDiagNode()
    {
        if (_diagNodes == null)
        {
            return;
        }

        // Walks from the end, nulling each slot and then removing it. The list ends empty but
        // stays allocated, and RemoveAt at the tail shifts no elements.
        var num = _diagNodes.Count;
        while (num > 0)
        {
            _diagNodes[--num] = null;
            _diagNodes.RemoveAt(num);
        }
    }

    public static NodeData SetNode(int id)
    {
        if (!isActive)
        {
            Debug.LogError("You must call the 'BeginDialogue()' method before calling this method!");
            return null;
        }

        bool isSet = false;
        // The loop does not stop at a match, so with duplicate IDs the last matching node in list
        // order is chosen.
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            if (_diagNodes[i].ID == id)
            {
                currentPlayerStep = _diagNodes[i];
                isSet = true;
            }
        }
        if (!isSet)
        {
            Debug.LogError("Could not find a Node with ID " + id);
            return null;
        }
        nodeData = GetNodeDataForPlayer(currentPlayerStep);
        OnNodeChange?.Invoke(nodeData);
        return nodeData;
    }

    /// <summary>
    /// Every array follows diagNode.comment order, so index i in each one refers to the same
    /// comment. creferences keeps the Comment objects themselves for Next's IndexOf lookup.
    /// </summary>
    private static NodeData GetNodeDataForPlayer(DialogueNode diagNode)
    {
        NodeData nd = new NodeData();
        nd.isPlayer = diagNode.isPlayer;
        nd.isEnd = false;
        nd.nodeID = diagNode.ID;
        nd.comments = GetOptions(diagNode);
        nd.audios = GetAudios(diagNode);
        List<Comment> temp = new List<Comment>();
        foreach(var c in diagNode.comment)
        {
            temp.Add(c);
        }
        nd.creferences = temp.ToArray();
        nd.extraData = GetExtraData(diagNode);
        nd.commentIndex = 0;
        nd.actor = diagNode.actor;
        nd.dirty = false;
        nd.commentTypes = GetPlayerCommentTypes(diagNode);
        return nd;
    }

    /// <summary>
    /// Returns one text per comment, in order, or an empty array for a null node.
    /// </summary>
    private static string[] GetOptions(DialogueNode diagNode)
    {
        List<string> options = new List<string>();
        if (diagNode == null)
        {
            return options.ToArray();
        }

        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            options.Add(diagNode.comment[i].text);
        }
        return options.ToArray();
    }

    private static string[] GetAudios(DialogueNode diagNode)
    {
        List<string> audios = new List<string>();
        if (diagNode == null)
        {
            return audios.ToArray();
        }

        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            audios.Add(diagNode.comment[i].audios);
        }
        return audios.ToArray();
    }

    private static string[] GetExtraData(DialogueNode diagNode)
    {
        List<string> extraDatas = new List<string>();
        if (diagNode == null)
        {
            return extraDatas.ToArray();
        }

        // Adds one entry per comment even when extraData is empty, so positions stay in line with
        // the comments.
        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            if (diagNode.comment[i].extraData.Length > 0)
            {
                extraDatas.Add(diagNode.comment[i].extraData);
            }
            else
            {
                extraDatas.Add(string.Empty);
            }
        }
        return extraDatas.ToArray();
    }

    //Retrieves the type of each comment available at the current dialog position.
    private static AtticCommentType[] GetPlayerCommentTypes(DialogueNode diagNode)
    {
        List<AtticCommentType> commentTypes = new List<AtticCommentType>();
        foreach(var comment in diagNode.comment)
        {
            commentTypes.Add(comment.commentType);
        }
        return commentTypes.ToArray();
    }

    /// <summary>
    /// outNodeIndex is read as a position in _diagNodes, not as a node ID. For example, 2 links to
    /// the third node loaded, -99 links the comment back to its own node, and any other negative
    /// value leaves outNode null, which Next treats as the end of the path. Every comment also gets
    /// inputSet set to its owning node.
    /// </summary>
    private static void ConnectNodes()
    {
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            for (int j = 0; j < _diagNodes[i].comment.Count; j++)
            {
                _diagNodes[i].comment[j].inputSet = _diagNodes[i];

                if (_diagNodes[i].comment[j].outNodeIndex >= 0)
                {
                    _diagNodes[i].comment[j].outNode = _diagNodes[_diagNodes[i].comment[j].outNodeIndex];
                }
                else if (_diagNodes[i].comment[j].outNodeIndex == -99)
                {
                    _diagNodes[i].comment[j].outNode = _diagNodes[i];
                }
                else
                {
                    _diagNodes[i].comment[j].outNode = null;
                }
            }
        }
    }
}
