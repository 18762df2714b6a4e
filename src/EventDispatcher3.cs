using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class EventDispatcher3 {
    public delegate void ProgressCallback(float progress);
    Dictionary<int, EventDispatcher3.ProgressCallback> progressListeners = new Dictionary<int, EventDispatcher3.ProgressCallback>();
    public void RaiseProgress(int id, float progress) {
        if (progressListeners.ContainsKey(id)) {
            progressListeners[id](progress);
        }
    }
    public delegate void ActivateCallback();
    Dictionary<int, EventDispatcher3.ActivateCallback> activateListeners = new Dictionary<int, EventDispatcher3.ActivateCallback>();
    public void RaiseActivate(int id) {
        if (activateListeners.ContainsKey(id)) {
            activateListeners[id]();
        }
    }
    public delegate void DeactivateCallback();
    Dictionary<int, EventDispatcher3.DeactivateCallback> deactivateListeners = new Dictionary<int, EventDispatcher3.DeactivateCallback>();
    public void RaiseDeactivate(int id) {
        if (deactivateListeners.ContainsKey(id)) {
            deactivateListeners[id]();
        }
    }
    public delegate void ResumeCallback();
    Dictionary<int, EventDispatcher3.ResumeCallback> resumeListeners = new Dictionary<int, EventDispatcher3.ResumeCallback>();
    public void RaiseResume(int id) {
        if (resumeListeners.ContainsKey(id)) {
            resumeListeners[id]();
        }
    }
    public delegate void PauseCallback();
    Dictionary<int, EventDispatcher3.PauseCallback> pauseListeners = new Dictionary<int, EventDispatcher3.PauseCallback>();
    public void RaisePause(int id) {
        if (pauseListeners.ContainsKey(id)) {
            pauseListeners[id]();
        }
    }
    public delegate void ResetCallback();
    Dictionary<int, EventDispatcher3.ResetCallback> resetListeners = new Dictionary<int, EventDispatcher3.ResetCallback>();
    public void RaiseReset(int id) {
        if (resetListeners.ContainsKey(id)) {
            resetListeners[id]();
        }
    }
    public void AddProgressListener(int id, EventDispatcher3.ProgressCallback callback) {
        if (!progressListeners.ContainsKey(id)) {
            progressListeners.Add(id, callback);
        } else {
            progressListeners[id] = (EventDispatcher3.ProgressCallback) Delegate.Combine((Delegate) progressListeners[id], (Delegate) callback);
        }
    }
    public void RemoveProgressListener(int id, EventDispatcher3.ProgressCallback callback) {
        progressListeners[id] = (EventDispatcher3.ProgressCallback) Delegate.Remove((Delegate) progressListeners[id], (Delegate) callback);
        if (progressListeners[id] == null) progressListeners.Remove(id);
    }
    public void AddActivateListener(int id, EventDispatcher3.ActivateCallback callback) {
        if (!activateListeners.ContainsKey(id)) {
            activateListeners.Add(id, callback);
        } else {
            activateListeners[id] = (EventDispatcher3.ActivateCallback) Delegate.Combine((Delegate) activateListeners[id], (Delegate) callback);
        }
    }
    public void RemoveActivateListener(int id, EventDispatcher3.ActivateCallback callback) {
        activateListeners[id] = (EventDispatcher3.ActivateCallback) Delegate.Remove((Delegate) activateListeners[id], (Delegate) callback);
        if (activateListeners[id] == null) activateListeners.Remove(id);
    }
    public void AddDeactivateListener(int id, EventDispatcher3.DeactivateCallback callback) {
        if (!deactivateListeners.ContainsKey(id)) {
            deactivateListeners.Add(id, callback);
        } else {
            deactivateListeners[id] = (EventDispatcher3.DeactivateCallback) Delegate.Combine((Delegate) deactivateListeners[id], (Delegate) callback);
        }
    }
    public void RemoveDeactivateListener(int id, EventDispatcher3.DeactivateCallback callback) {
        deactivateListeners[id] = (EventDispatcher3.DeactivateCallback) Delegate.Remove((Delegate) deactivateListeners[id], (Delegate) callback);
        if (deactivateListeners[id] == null) deactivateListeners.Remove(id);
    }
    public void AddResumeListener(int id, EventDispatcher3.ResumeCallback callback) {
        if (!resumeListeners.ContainsKey(id)) {
            resumeListeners.Add(id, callback);
        } else {
            resumeListeners[id] = (EventDispatcher3.ResumeCallback) Delegate.Combine((Delegate) resumeListeners[id], (Delegate) callback);
        }
    }
    public void RemoveResumeListener(int id, EventDispatcher3.ResumeCallback callback) {
        resumeListeners[id] = (EventDispatcher3.ResumeCallback) Delegate.Remove((Delegate) resumeListeners[id], (Delegate) callback);
        if (resumeListeners[id] == null) resumeListeners.Remove(id);
    }
    public void AddPauseListener(int id, EventDispatcher3.PauseCallback callback) {
        if (!pauseListeners.ContainsKey(id)) {
            pauseListeners.Add(id, callback);
        } else {
            pauseListeners[id] = (EventDispatcher3.PauseCallback) Delegate.Combine((Delegate) pauseListeners[id], (Delegate) callback);
        }
    }
    public void RemovePauseListener(int id, EventDispatcher3.PauseCallback callback) {
        pauseListeners[id] = (EventDispatcher3.PauseCallback) Delegate.Remove((Delegate) pauseListeners[id], (Delegate) callback);
        if (pauseListeners[id] == null) pauseListeners.Remove(id);
    }
    public void AddResetListener(int id, EventDispatcher3.ResetCallback callback) {
        if (!resetListeners.ContainsKey(id)) {
            resetListeners.Add(id, callback);
        } else {
            resetListeners[id] = (EventDispatcher3.ResetCallback) Delegate.Combine((Delegate) resetListeners[id], (Delegate) callback);
        }
    }
    public void RemoveResetListener(int id, EventDispatcher3.ResetCallback callback) {
        resetListeners[id] = (EventDispatcher3.ResetCallback) Delegate.Remove((Delegate) resetListeners[id], (Delegate) callback);
        if (resetListeners[id] == null) resetListeners.Remove(id);
    }
}
