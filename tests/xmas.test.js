const test = require("node:test");
const assert = require("node:assert");
const fs = require("node:fs");
const path = require("node:path");
const vm = require("node:vm");

test("initsnow makes the flakes fall and come back to the top", () => {
    const flakes = [0, 1, 2].map(() => ({ style: {} }));
    let tick;
    const context = {
        document: { getElementById: (id) => flakes[Number(id.slice(3))] || null },
        setInterval: (fn) => { tick = fn; },
    };
    vm.runInNewContext(fs.readFileSync(path.join(__dirname, "../src/Images/WelneNex/xmas.js"), "utf8"), context);
    context.initsnow(100, 60);
    tick();
    let tops = flakes.map((f) => parseFloat(f.style.top));
    const wrapped = new Set();
    for (let n = 0; n < 100; n++) {
        tick();
        flakes.forEach((f, i) => {
            const top = parseFloat(f.style.top);
            if (top === -12) {
                assert.ok(tops[i] > 60 - 3, "a flake goes back to the top only once past height");
                wrapped.add(i);
            } else {
                assert.ok(top > tops[i], "a flake moves down");
            }
            tops[i] = top;
        });
    }
    assert.strictEqual(wrapped.size, flakes.length);
});
