/*
 * Lazily created singleton that opens pop-ups one at a time and keeps the Knights and Quests rooms
 * routing input to the open pop-up. Each request becomes a queued closure. The closure runs at
 * once only if the queue was empty, and closing a pop-up removes the head and runs the next. While
 * a pop-up is open, its handler sits on top of both rooms' handler stacks.
 */
using System.Collections.Generic;
using controller;
using UnityEngine;

namespace view
{
    public class IncRoomManager : MonoBehaviour
    {
        public IncRoom Knights { get; set; }
        public IncRoom Quests { get; set; }

        private static IncRoomManager s_instance;

        private Queue<System.Func<ViewPopUp>> m_popUpCallQueue = new Queue<System.Func<ViewPopUp>>();

        public static IncRoomManager GetInstance()
        {
            // Unity's overloaded null check means a destroyed manager object is replaced by a
            // fresh one on a new GameObject.
            if (s_instance == null)
            {
                GameObject obj = new GameObject("_IncRoomManager");
                s_instance = obj.AddComponent<IncRoomManager>();
            }
            return s_instance;
        }
      

        public void OpenGlobalPopUp(ViewPopUp prefab, controller.ILogicalPopUp popUp, IViewModel model, IncRoom room)
        {
            System.Func<ViewPopUp> func = delegate()
                                          {
                                              //if room is knigts or quests pannels, they are are both sinchronized.
                                              List<IncRoom> rooms = new List<IncRoom>();
                                              rooms.Add(Knights);
                                              rooms.Add(Quests);

                                              ViewPopUp pop = room.OpenView(prefab).GetComponent<ViewPopUp>();

                                              pop.SetPopUp(popUp);

                                              IScreenEventHandler handler = pop.GetScreenEventHandler();
                                              room.PushScreenEventHandler(handler);

                                              pop.SetModel(model);

                                              // The owning room pops its own handler in this
                                              // listener. PopScreenEventHandlers pops only the
                                              // other rooms for that reason.
                                              pop.OnClosed.Register(CListeners.Make(() => room.PopScreenEventHandler()));
                                              // Knights and Quests must both be set before a
                                              // pop-up runs, since each is called with Equals.
                                              foreach (IncRoom r in rooms)
                                              {
                                                  if (! r.Equals(room))
                                                  {
                                                      r.PushScreenEventHandler(pop.GetScreenEventHandler());
                                                  }
                                              }
                                              pop.OnClosed.Register(CListeners.Make(() => PopScreenEventHandlers(room)));

                                              return pop;

                                          };

            // Example: while pop-up A is showing, a request for B is only queued. When A closes,
            // its entry is dequeued and B, now at the head, runs.
            if (m_popUpCallQueue.Count == 0)
            {
                m_popUpCallQueue.Enqueue(func);
                func();
            } else
            {
                m_popUpCallQueue.Enqueue(func);
            }
        }

        private void PopScreenEventHandlers(IncRoom target)
        {
            List<IncRoom> rooms = new List<IncRoom>();
            rooms.Add(Knights);
            rooms.Add(Quests);

            foreach (IncRoom r in rooms)
            {
                if (! r.Equals(target))
                {
                    r.PopScreenEventHandler();
                }
            }

            if (m_popUpCallQueue.Count != 0)
            {
                // Removes the entry of the pop-up that just closed. The next entry is peeked
                // rather than dequeued, so the queue stays non-empty while that pop-up shows.
                System.Func<ViewPopUp> func = m_popUpCallQueue.Dequeue();

                if (m_popUpCallQueue.Count != 0)
                {
                    func = m_popUpCallQueue.Peek();

                    func();
                }
            }

        }

        public void ShowConfirmCancelMsg(string title, string msg, controller.ILogicalPopUp popUp, IncRoom room)
        {
            GenericViewModel model = new GenericViewModel();
            model.AddText("msg", msg);
            model.AddText("title", title);

            GameObject prefabWindow = (GameObject) Resources.Load("windows/GenericOkCancelPopUp");

            OpenGlobalPopUp(prefabWindow.GetComponent<ViewPopUp>(), popUp, model, room);
        }

        private class WinPopUp : controller.ILogicalPopUp
        {
            private Queue<System.Func<ViewPopUp>> m_toClear;

            public WinPopUp(Queue<System.Func<ViewPopUp>> toClear)
            {
                m_toClear = toClear;
            }

            /// <summary>
            /// Clears all pending pop-ups before returning to the main menu. When this pop-up
            /// closes, the queue is empty and nothing further opens.
            /// </summary>
            public void Ok()
            {
                m_toClear.Clear();
                EngineLink.GetInstance().BackToMainMenu(true);

            }
        }

        public ILogicalPopUp CreateWinPopUp()
        {
            return new WinPopUp(m_popUpCallQueue);
        }


    }
}
