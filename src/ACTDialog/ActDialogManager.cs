using System.Collections.Generic;
using UnityEngine;

namespace ACTDialog
{
    /// <summary>
    /// Runs the story dialogues: finds a dialogue by ID among the assets under
    /// Resources/ACTDialog, keeps the step each dialogue has reached, and opens the dialogue view
    /// for the current level.
    /// </summary>
    public class ActDialogManager : TMonoSingleton<ActDialogManager>
    {
        private Dictionary<int, ActDialogGraph> graphs;
        private Dictionary<int, int> steps = new Dictionary<int, int>();

        /// <summary>
        /// The node a dialogue is at: its start node when fromStart is set or when it was never
        /// shown. An unknown ID logs an error and gives null.
        /// </summary>
        public ActBaseDialogNode ShowDialogWithId(int dialogId, bool fromStart)
        {
            ActDialogGraph graph = GetGraph(dialogId);
            if (graph == null)
            {
                Debug.LogErrorFormat("[ActDialogManager]: no dialogue with ID {0}.", dialogId);
                return null;
            }
            if (fromStart || !steps.ContainsKey(dialogId))
            {
                steps[dialogId] = 0;
            }
            return graph.GetNode(steps[dialogId]);
        }

        /// <summary>
        /// Moves a dialogue on by one node and returns it: the next line, then the end node, then
        /// null.
        /// </summary>
        public ActBaseDialogNode NextStep(int dialogId)
        {
            ActDialogGraph graph = GetGraph(dialogId);
            if (graph == null)
            {
                Debug.LogErrorFormat("[ActDialogManager]: no dialogue with ID {0}.", dialogId);
                return null;
            }
            steps.TryGetValue(dialogId, out int step);
            steps[dialogId] = step + 1;
            return graph.GetNode(step + 1);
        }

        /// <summary>
        /// Opens the dialogue view with the current level's dialogue, unless the level has none
        /// (ID 0) or the archive records it as seen.
        /// </summary>
        public void LoadAVGView()
        {
            int levelID = TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1;
            int dialogId = TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>().GetRecord(levelID).AVGDialogID;
            if (dialogId == 0 || TSingleton<DataArchive>.Instance.DataStorage.AVGRecord.Contains(dialogId))
            {
                return;
            }
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.AVGDialog, dialogId);
        }

        private ActDialogGraph GetGraph(int dialogId)
        {
            if (graphs == null)
            {
                graphs = new Dictionary<int, ActDialogGraph>();
                foreach (ActDialogGraph graph in Resources.LoadAll<ActDialogGraph>(ActDialogGraph.ResourcePath))
                {
                    graphs[graph.ID] = graph;
                }
            }
            graphs.TryGetValue(dialogId, out ActDialogGraph found);
            return found;
        }
    }
}
