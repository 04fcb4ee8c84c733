/*
 * Runs queued tasks one at a time in priority order. A Task wraps a work delegate that Execute
 * starts; the task finishes when some code calls Success or Fail, possibly frames later. Tick
 * takes the task with the lowest priority number, runs it, yields until it is finished, then
 * removes it. An empty queue sends the manager to Idle, and AddTask switches it back to Work.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Task : IComparable<Task>
{
    TaskStatus m_status = TaskStatus.Wait;
    Action<Task> m_work;
    int m_priority = 0;
    object p_user_data;

    public Task(Action<Task> work, int priority = 10)
    {
        m_priority = priority;
        m_work = work;
    }

    public void SetUserData(object data)
    {
        p_user_data = data;
    }

    public object GetUserData()
    {
        return p_user_data;
    }

    public int GetPriority()
    {
        return m_priority;
    }

    public void Execute()
    {
        m_status = TaskStatus.Proccess;
        m_work(this);
    }

    public bool IsReady()
    {
        return m_status == TaskStatus.Success || m_status == TaskStatus.Fail;
    }

    public bool IsWait()
    {
        return m_status == TaskStatus.Wait;
    }

    public void Success()
    {
        m_status = TaskStatus.Success;
    }

    public void Fail()
    {
        m_status = TaskStatus.Fail;
    }

    /// <summary>
    /// Lower numbers sort first. List.Sort is not stable, so tasks with equal priority may not run
    /// in the order they were added.
    /// </summary>
    public int CompareTo(Task other)
    {
        return GetPriority().CompareTo(other.GetPriority());
    }
}


public class TaskManager
{
    TaskManagerStatus m_status = TaskManagerStatus.Idle;
    List<Task> m_tasks;
    Task m_current_task;

    public TaskManager(int capacity = 2)
    {
        m_tasks = new List<Task>(capacity);
    }

    public void AddTask(Task task)
    {
        m_tasks.Add(task);
        m_tasks.Sort();
        if (IsIdle())
        {
            Work();
        }
    }

    void RemoveTask(Task task)
    {
        m_tasks.Remove(task);
    }

    public Task GetCurrentTask()
    {
        return m_current_task;
    }

    void TakeNewTask()
    {
        m_current_task = m_tasks.FirstOrDefault();
    }

    public void Work()
    {
        m_status = TaskManagerStatus.Work;
    }

    public void Pause()
    {
        m_status = TaskManagerStatus.Pause;
    }

    public void Idle()
    {
        m_status = TaskManagerStatus.Idle;
    }

    public bool IsIdle()
    {
        return m_status == TaskManagerStatus.Idle;
    }

    /// <summary>
    /// Handles at most one task per call, so Tick has to be invoked again for each task. A task
    /// that never reaches Success or Fail keeps this loop yielding.
    /// </summary>
    public IEnumerator Tick()
    {
        if (m_status == TaskManagerStatus.Work)
        {
            TakeNewTask();
            if (m_current_task != null)
            {
                // A task already started by an earlier tick is only waited on, not executed again.
                if (m_current_task.IsWait())
                {
                    m_current_task.Execute();
                }

                while (!m_current_task.IsReady())
                {
                    yield return null;
                }

                RemoveTask(m_current_task);
            }
            else
            {
                Idle();
            }
        }
    }
}
