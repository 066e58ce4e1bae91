// Stand-in for a Siemens S7 PLC: snap7's S7 server (node-snap7) in resourceless mode on 127.0.0.1,
// answering each read and write from memory kept here for each area code and DB number, zeroed at start.
// Usage: node stubs/plc.js [port]   (default 102, the port the COM wrapper uses)
var snap7 = require('node-snap7');

var port = parseInt(process.argv[2] || '102', 10);
var memory = {};
var server = new snap7.S7Server();

// bytes of an area (a DB by its number), grown with zeros to hold offset + size
function area(tag, offset, size) {
    var key = tag.Area + ':' + tag.DBNumber;
    var mem = memory[key] || Buffer.alloc(0);
    if (mem.length < offset + size)
        mem = memory[key] = Buffer.concat([mem, Buffer.alloc(offset + size - mem.length)]);
    return mem;
}

server.SetResourceless(true);
server.on('readWrite', function (sender, operation, tag, buffer, callback) {
    if (tag.WordLen === 0x01) { // one bit at bit address Start
        var at = tag.Start >> 3, mask = 1 << (tag.Start & 7), bits = area(tag, at, 1);
        if (operation === server.operationRead)
            return callback(Buffer.from([(bits[at] & mask) ? 1 : 0]));
        bits[at] = buffer[0] & 1 ? bits[at] | mask : bits[at] & ~mask;
        return callback();
    }
    // timers and counters: Start is the element number, 2 bytes an element; anything else: bytes from Start
    var offset = (tag.WordLen === 0x1C || tag.WordLen === 0x1D) ? tag.Start * 2 : tag.Start;
    var bytes = area(tag, offset, buffer.length);
    if (operation === server.operationRead)
        return callback(Buffer.from(bytes.subarray(offset, offset + buffer.length)));
    buffer.copy(bytes, offset);
    return callback();
});

server.SetParam(server.LocalPort, port);
if (!server.StartTo('127.0.0.1')) {
    console.error('stand-in PLC: cannot listen on 127.0.0.1:' + port + ': ' + server.ErrorText(server.LastError()));
    process.exit(1);
}
console.log('stand-in PLC listening on 127.0.0.1:' + port);
