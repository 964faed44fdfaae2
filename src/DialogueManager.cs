using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Steps through a story dialogue read from the DialogueData table. Rows sharing a nodeIndex form
/// one node, in row order: each row is one line (or, for a player node, one option). Listeners get
/// every node change and the end; DialoguePortraitPopup and its neighbours read nodeData.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// The speaker shown on a portrait and the expression it shows.
    /// </summary>
    public struct Actor
    {
        public string actor;
        public string expression;
    }

    public class NodeData
    {
        public DiagType diagType;
        public bool isPlayer;
        public bool isRight;
        public bool isInfo;
        public bool isEnd;
        public int nodeID;
        public CampType camp;
        /// <summary>
        /// The speaker's display name.
        /// </summary>
        public string actor;
        /// <summary>
        /// The portrait or image file name of the node.
        /// </summary>
        public string sprite;
        public string extraImage;
        public string[] comments;
        public string[] expressions;
        public string[] extraData;
        public string[] audios;
        public Comment[] creferences;
        public int commentIndex;

        public NodeData()
        {
            diagType = DiagType.NONE;
            isPlayer = false;
            isEnd = false;
            nodeID = -1;
            commentIndex = 0;
        }
    }

    public class DialogueNode
    {
        public int ID;
        public DiagType diagType;
        public bool isPlayer;
        public bool isRight;
        public bool isInfo;
        public CampType camp;
        public string actor;
        public string sprite;
        public string extraImage;
        public List<Comment> comment = new List<Comment>();
    }

    public class Comment
    {
        public string text = "";
        public string expression = "";
        public string extraData = "";
        public string audios = "";
        public int outNodeIndex = -1;
        public DialogueNode outNode;
    }

    public delegate void NodeChange(NodeData data);

    public static event NodeChange OnNodeChange;

    /// <summary>
    /// Fires when a dialogue has finished.
    /// </summary>
    public static event NodeChange OnEnd;

    public static bool isActive;

    public static NodeData nodeData;

    // An outNodeIndex of this value links a line back to its own node.
    private const int SelfLinkIndex = -99;

    private static List<DialogueNode> _diagNodes;
    private static DialogueNode _curNode;

    public static NodeData BeginDialogue(string diagName)
    {
        if (isActive)
        {
            Debug.LogError("You forgot to call 'EndDialogue()' on last conversation!");
            return null;
        }

        _diagNodes = LoadData(diagName);
        if (_diagNodes == null || _diagNodes.Count == 0)
        {
            Debug.Log($"Loading Dialogue Data was failed. - {diagName}");
            _diagNodes = null;
            return null;
        }
        ConnectNodes();

        isActive = true;

        // The conversation starts at its first node in table order.
        _curNode = _diagNodes[0];
        nodeData = GetNodeData(_curNode);
        OnNodeChange?.Invoke(nodeData);
        return nodeData;
    }

    /// <summary>
    /// A player node follows the chosen option (nodeData.commentIndex); other nodes show their
    /// lines one at a time and then follow the last line's link. No link ends the dialogue.
    /// </summary>
    public static NodeData Next()
    {
        if (!isActive || nodeData == null)
        {
            Debug.LogError("You must call the 'BeginDialogue()' method before calling the 'Next()' method!");
            return null;
        }

        if (!_curNode.isPlayer && nodeData.commentIndex < nodeData.comments.Length - 1)
        {
            nodeData.commentIndex++;
            OnNodeChange?.Invoke(nodeData);
            return nodeData;
        }

        int index = Mathf.Clamp(nodeData.commentIndex, 0, _curNode.comment.Count - 1);
        DialogueNode nextNode = _curNode.comment.Count > 0 ? _curNode.comment[index].outNode : null;
        if (nextNode == null)
        {
            nodeData.isEnd = true;
            OnEnd?.Invoke(nodeData);
            return nodeData;
        }

        _curNode = nextNode;
        nodeData = GetNodeData(_curNode);
        OnNodeChange?.Invoke(nodeData);
        return nodeData;
    }

    /// <summary>
    /// Safe to call with no dialogue running.
    /// </summary>
    public static void EndDialogue()
    {
        _diagNodes = null;
        _curNode = null;
        nodeData = null;
        isActive = false;
    }

    private static List<DialogueNode> LoadData(string diagName)
    {
        List<DialogueData> rows = TableDataManager.Instance.DiagDatas;
        if (rows == null || string.IsNullOrEmpty(diagName))
            return null;

        List<DialogueNode> nodes = new List<DialogueNode>();
        Dictionary<int, DialogueNode> nodesById = new Dictionary<int, DialogueNode>();
        foreach (DialogueData row in rows.Where(x => x.diagSceneName == diagName))
        {
            if (!nodesById.TryGetValue(row.nodeIndex, out DialogueNode node))
            {
                // The node's own fields come from its first row.
                node = new DialogueNode
                {
                    ID = row.nodeIndex,
                    diagType = (DiagType)row.diagType,
                    isPlayer = row.isPlayer,
                    isRight = row.isRight,
                    isInfo = row.isInfo,
                    camp = row.npcCamp,
                    actor = string.IsNullOrEmpty(row.actorName) ? "" : Localization.Get(row.actorName, true),
                    sprite = row.fileName ?? "",
                    extraImage = row.extraImage ?? "",
                };
                nodesById.Add(row.nodeIndex, node);
                nodes.Add(node);
            }

            // The table stores line breaks as the two characters backslash and n.
            node.comment.Add(new Comment
            {
                text = string.IsNullOrEmpty(row.strComment) ? "" : Localization.Get(row.strComment, true).Replace("\\n", "\n"),
                expression = row.expression ?? "",
                extraData = row.extraData ?? "",
                audios = row.audios ?? "",
                outNodeIndex = row.outNodeIndex,
            });
        }
        return nodes;
    }

    /// <summary>
    /// outNodeIndex names the nodeIndex of the next node; -99 links to the same node and any index
    /// with no node ends the dialogue there.
    /// </summary>
    private static void ConnectNodes()
    {
        foreach (DialogueNode node in _diagNodes)
        {
            foreach (Comment c in node.comment)
            {
                if (c.outNodeIndex == SelfLinkIndex)
                    c.outNode = node;
                else
                    c.outNode = _diagNodes.Find(x => x.ID == c.outNodeIndex);
            }
        }
    }

    private static NodeData GetNodeData(DialogueNode node)
    {
        // Every per-line array follows the node's comment order, so index i in each refers to the
        // same line.
        return new NodeData
        {
            diagType = node.diagType,
            isPlayer = node.isPlayer,
            isRight = node.isRight,
            isInfo = node.isInfo,
            isEnd = false,
            nodeID = node.ID,
            camp = node.camp,
            actor = node.actor,
            sprite = node.sprite,
            extraImage = node.extraImage,
            comments = node.comment.Select(x => x.text).ToArray(),
            expressions = node.comment.Select(x => x.expression).ToArray(),
            extraData = node.comment.Select(x => x.extraData).ToArray(),
            audios = node.comment.Select(x => x.audios).ToArray(),
            creferences = node.comment.ToArray(),
            commentIndex = 0,
        };
    }
}
