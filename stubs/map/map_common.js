// Stand-in for the outside map service's pages (map.html, store_map.html): what both pages share.

// The executors send JSON with every backslash doubled; undo that before parsing.
function parse(text) {
  if (text === undefined || text === null || text === '') return null;
  try { return JSON.parse(String(text).replace(/\\\\/g, '\\')); }
  catch (e) {
    try { return JSON.parse(text); } catch (e2) { return text; }
  }
}

function byId(id) { return document.getElementById(id); }

function log(name, value) {
  var line = new Date().toLocaleTimeString() + ' ' + name + (value === undefined ? '' : ' ' + value);
  var box = byId('log');
  box.textContent = line + '\n' + box.textContent;
}
