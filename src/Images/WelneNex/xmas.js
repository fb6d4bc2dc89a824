// Falling snow for the card: initsnow(width, height) moves the flakes sno0, sno1, ... inside it.
function initsnow(width, height) {
    var flakes = [];
    for (var i = 0, el; (el = document.getElementById("sno" + i)); i++) {
        el.style.color = "white";
        flakes.push({ el: el, x: Math.random() * width, y: Math.random() * height, speed: 1 + Math.random() * 2, phase: Math.random() * 6 });
    }
    setInterval(function () {
        for (var i = 0; i < flakes.length; i++) {
            var f = flakes[i];
            f.y += f.speed;
            f.phase += 0.05;
            if (f.y > height) {
                f.y = -12;
                f.x = Math.random() * width;
            }
            f.el.style.top = f.y + "px";
            f.el.style.left = (f.x + 10 * Math.sin(f.phase)) + "px";
        }
    }, 50);
}
