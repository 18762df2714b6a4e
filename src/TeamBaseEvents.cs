using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class TeamBaseEvents {
    public delegate void ProgressCallback(float progress);
    Dictionary<int, TeamBaseEvents.ProgressCallback> progressListeners = new Dictionary<int, TeamBaseEvents.ProgressCallback>();
    public void RaiseProgress(int id, float progress) {
        if (progressListeners.ContainsKey(id)) {
            progressListeners[id](progress);
        }
    }
    public delegate void ActivateCallback();
    Dictionary<int, TeamBaseEvents.ActivateCallback> activateListeners = new Dictionary<int, TeamBaseEvents.ActivateCallback>();
    public void RaiseActivate(int id) {
        if (activateListeners.ContainsKey(id)) {
            activateListeners[id]();
        }
    }
    public delegate void DeactivateCallback();
    Dictionary<int, TeamBaseEvents.DeactivateCallback> deactivateListeners = new Dictionary<int, TeamBaseEvents.DeactivateCallback>();
    public void RaiseDeactivate(int id) {
        if (deactivateListeners.ContainsKey(id)) {
            deactivateListeners[id]();
        }
    }
    public delegate void ResumeCallback();
    Dictionary<int, TeamBaseEvents.ResumeCallback> resumeListeners = new Dictionary<int, TeamBaseEvents.ResumeCallback>();
    public void RaiseResume(int id) {
        if (resumeListeners.ContainsKey(id)) {
            resumeListeners[id]();
        }
    }
    public delegate void PauseCallback();
    Dictionary<int, TeamBaseEvents.PauseCallback> pauseListeners = new Dictionary<int, TeamBaseEvents.PauseCallback>();
    public void RaisePause(int id) {
        if (pauseListeners.ContainsKey(id)) {
            pauseListeners[id]();
        }
    }
    public delegate void ResetCallback();
    Dictionary<int, TeamBaseEvents.ResetCallback> resetListeners = new Dictionary<int, TeamBaseEvents.ResetCallback>();
    public void RaiseReset(int id) {
        if (resetListeners.ContainsKey(id)) {
            resetListeners[id]();
        }
    }
    public void AddProgressListener(int id, TeamBaseEvents.ProgressCallback callback) {
        if (!progressListeners.ContainsKey(id)) {
            progressListeners.Add(id, callback);
        } else {
            progressListeners[id] = (TeamBaseEvents.ProgressCallback) Delegate.Combine(progressListeners[id], callback);
        }
    }
    public void RemoveProgressListener(int id, TeamBaseEvents.ProgressCallback callback) {
        progressListeners[id] = (TeamBaseEvents.ProgressCallback) Delegate.Remove(progressListeners[id], callback);
        if (progressListeners[id] == null) progressListeners.Remove(id);
    }
    public void AddActivateListener(int id, TeamBaseEvents.ActivateCallback callback) {
        if (!activateListeners.ContainsKey(id)) {
            activateListeners.Add(id, callback);
        } else {
            activateListeners[id] = (TeamBaseEvents.ActivateCallback) Delegate.Combine(activateListeners[id], callback);
        }
    }
    public void RemoveActivateListener(int id, TeamBaseEvents.ActivateCallback callback) {
        activateListeners[id] = (TeamBaseEvents.ActivateCallback) Delegate.Remove(activateListeners[id], callback);
        if (activateListeners[id] == null) activateListeners.Remove(id);
    }
    public void AddDeactivateListener(int id, TeamBaseEvents.DeactivateCallback callback) {
        if (!deactivateListeners.ContainsKey(id)) {
            deactivateListeners.Add(id, callback);
        } else {
            deactivateListeners[id] = (TeamBaseEvents.DeactivateCallback) Delegate.Combine(deactivateListeners[id], callback);
        }
    }
    public void RemoveDeactivateListener(int id, TeamBaseEvents.DeactivateCallback callback) {
        deactivateListeners[id] = (TeamBaseEvents.DeactivateCallback) Delegate.Remove(deactivateListeners[id], callback);
        if (deactivateListeners[id] == null) deactivateListeners.Remove(id);
    }
    public void AddResumeListener(int id, TeamBaseEvents.ResumeCallback callback) {
        if (!resumeListeners.ContainsKey(id)) {
            resumeListeners.Add(id, callback);
        } else {
            resumeListeners[id] = (TeamBaseEvents.ResumeCallback) Delegate.Combine(resumeListeners[id], callback);
        }
    }
    public void RemoveResumeListener(int id, TeamBaseEvents.ResumeCallback callback) {
        resumeListeners[id] = (TeamBaseEvents.ResumeCallback) Delegate.Remove(resumeListeners[id], callback);
        if (resumeListeners[id] == null) resumeListeners.Remove(id);
    }
    public void AddPauseListener(int id, TeamBaseEvents.PauseCallback callback) {
        if (!pauseListeners.ContainsKey(id)) {
            pauseListeners.Add(id, callback);
        } else {
            pauseListeners[id] = (TeamBaseEvents.PauseCallback) Delegate.Combine(pauseListeners[id], callback);
        }
    }
    public void RemovePauseListener(int id, TeamBaseEvents.PauseCallback callback) {
        pauseListeners[id] = (TeamBaseEvents.PauseCallback) Delegate.Remove(pauseListeners[id], callback);
        if (pauseListeners[id] == null) pauseListeners.Remove(id);
    }
    public void AddResetListener(int id, TeamBaseEvents.ResetCallback callback) {
        if (!resetListeners.ContainsKey(id)) {
            resetListeners.Add(id, callback);
        } else {
            resetListeners[id] = (TeamBaseEvents.ResetCallback) Delegate.Combine(resetListeners[id], callback);
        }
    }
    public void RemoveResetListener(int id, TeamBaseEvents.ResetCallback callback) {
        resetListeners[id] = (TeamBaseEvents.ResetCallback) Delegate.Remove(resetListeners[id], callback);
        if (resetListeners[id] == null) resetListeners.Remove(id);
    }
}
