// Global functions the C# code calls through IJSRuntime.
function saveBlob(bytes, fileName, contentType) {
    const data = typeof bytes === "string" ? Uint8Array.from(atob(bytes), c => c.charCodeAt(0)) : bytes;
    const url = URL.createObjectURL(new Blob([data], contentType ? { type: contentType } : {}));
    const link = document.createElement("a");
    link.href = url;
    link.download = fileName ?? "";
    document.body.appendChild(link);
    link.click();
    link.remove();
    URL.revokeObjectURL(url);
}

window.downloadFile = (bytes, fileName) => saveBlob(bytes, fileName);
window.downloadFileFromFileStorage = (bytes, fileName, contentType) => saveBlob(bytes, fileName, contentType);
window.pauseVideo = playerId => document.getElementById(playerId)?.pause?.();
window.sendMessageToParent = message => { if (window.parent !== window) window.parent.postMessage(message, "*"); };
window.openNewTab = url => window.open(url, "_blank");
